/*
 * Records the offset from the target at Start. Each frame the camera keeps its own x and follows
 * the target's y and z at that fixed offset.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform targetTransform;

	Vector3 positionDiff;

	// Use this for initialization
	void Start () {

		positionDiff = new Vector3(targetTransform.position.x - transform.position.x, 
		                                targetTransform.position.y - transform.position.y, 
		                                targetTransform.position.z - transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {

		transform.position = new Vector3(transform.position.x, targetTransform.position.y - positionDiff.y, targetTransform.position.z - positionDiff.z); 
	}
}
