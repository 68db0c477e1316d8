using UnityEngine;

public class RotateN : MonoBehaviour {

	public float rotX; 
	public float rotY; 
	public float rotZ; 

	// Update is called once per frame
	void Update () {
		transform.Rotate(rotX,rotY,rotZ);
	
	}
}
