/*
 * Resets a heart and sends it flying upward. Init records its starting local position, and Show
 * restores that position and re-enables it at rest. Activate makes Update move it up at 10 units
 * per second, and it deactivates itself once no camera renders it. Init must run before Show, or
 * Show moves it to the zero local position.
 */
using UnityEngine;

public class Heart : MonoBehaviour {

    bool isActivated;
    Vector3 heartPos;

	void Start () {
	
	}

    void Update ()
    {
        if (isActivated)
        {
            transform.Translate (Vector3.up * Time.deltaTime * 10f);
        }
    }

    public void Init ()
    {
        heartPos = transform.localPosition;
    }

    public void Show ()
    {
        isActivated = false;

        transform.localPosition = heartPos;
        gameObject.SetActive (true);
    }

    public void Activate ()
    {
        isActivated = true;
    }

    void OnBecameInvisible ()
    {
        gameObject.SetActive (false);
    }
}
