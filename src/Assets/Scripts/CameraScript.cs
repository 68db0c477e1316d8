using UnityEngine;

public class CameraScript : MonoBehaviour {

	[HideInInspector]
	public Transform targetTransform;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(targetTransform) {
			transform.LookAt(targetTransform.position);
		}
	}
}
