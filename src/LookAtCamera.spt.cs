/*
 * Turns this object each frame to face the assigned camera, or the main camera if none is set.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	public Transform cameraTransform;
	private Transform myTransform;

	void  Awake (){
		myTransform = transform;
	}

	void  Update (){
		if (cameraTransform ==  null || myTransform == null) {
			
			if (Camera.main != null) 
			{
				cameraTransform = Camera.main.transform;
			} else {
				return;
			}
		}
		Vector3 dir = cameraTransform.position - myTransform.position;
		dir.x = dir.z = 0.0f;

		myTransform.LookAt (cameraTransform.transform.position);
		
		dir = myTransform.localEulerAngles;
		// Keeps LookAt's angles but adds 180 degrees of yaw and negates pitch and roll, so local
		// +Z ends up pointing away from the camera.
		myTransform.localEulerAngles = new Vector3(-dir.x, 180.0f + dir.y, -dir.z);
	}
}
