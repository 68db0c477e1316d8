/*
 * Shows or hides the six purchase, free and cancel buttons of a store panel together through
 * ShowObjects. It also carries an InAppType value that is set in the Inspector.
 */
using UnityEngine;

public class InApp : MonoBehaviour {

    public enum InAppType
    {
        kInAppHearts,
        kInAppBananas
    }

    public InAppType type;
    public GameObject lives4Button;
    public GameObject lives10Button;
    public GameObject lives50Button;
    public GameObject lives150Button;
    public GameObject freeButton;
    public GameObject cancelButton;

    void Start () {
	

    }

    public void ShowObjects (bool show)
    {
        lives4Button.SetActive (show);
        lives10Button.SetActive (show);
        lives50Button.SetActive (show);
        lives150Button.SetActive (show);
        freeButton.SetActive (show);
        cancelButton.SetActive (show);
        freeButton.SetActive (show);
    }
}
