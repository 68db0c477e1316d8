/*
 * Keeps a flag that Start clears and Activate sets once.
 */
using UnityEngine;

public class Bottle : MonoBehaviour {

	[HideInInspector]
	public bool isActivated;

	// Use this for initialization
	void Start () {
	
		isActivated = false;
	}

	public void Activate() {

		if(!isActivated) {
			isActivated = true;
		}
	}
}
