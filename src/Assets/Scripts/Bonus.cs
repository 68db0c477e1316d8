using UnityEngine;

public class Bonus : MonoBehaviour {

	public GameObject closeButton;

	// Use this for initialization
	void Start () {
	
	}
}
