using UnityEngine;

public class CameraController : MonoBehaviour {

	public Transform target; 
	private Transform myTransform;
	public float cameraHeight; 
	public float cameraDistance; 
	public float cameraRotationX;
	public float cameraRotationY;
	public float cameraRotationZ; 

	public float fieldOfView = 60f; 

	void Start () {
		myTransform = this.transform; 

		
	}
	void LateUpdate() 
	{
		if (target != null) {
			//find and align the current camera to the desired position which could include rotation and the camera's position, 
			Vector3 newPosition = Vector3.Lerp(myTransform.position, new Vector3(target.transform.position.x - cameraDistance,target.transform.position.y + cameraHeight, target.position.z), 1f);
			myTransform.position = newPosition;
			
			Vector3 newRot = Vector3.Lerp(myTransform.localRotation.eulerAngles, new Vector3(cameraRotationX, cameraRotationY, cameraRotationZ), 1f);
			myTransform.localRotation = Quaternion.Euler(newRot); 
			
			//Change the field of view during the level 
			camera.fieldOfView = fieldOfView;
		}
	}
}
