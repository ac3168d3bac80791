using UnityEngine;

public class ScaleWithCamera : MonoBehaviour {
	
	//--this is where we keep the scale that the object had during game design,
	//--when the camera was at a default size
	private Vector3 originalScale;
	//--this is where we keep the default size of the camera
	private float originalCameraSize;
	//--this is where we retain temporary information about the size of the camera 
	//--by knowing if the camera has been moved or rescaled
	private float currentCameraSize;
	
	//--we retain the original default size information for later use
	private void Awake () {
		originalScale = transform.localScale;
		originalCameraSize = Camera.main.orthographicSize;
		currentCameraSize = originalCameraSize;
	}

	//--we constantly check if the camera is being moved or rescaled. If it is, we rescale
	//--the object
	private void Update () {
		// Rescales only when the size changes, so an object stays the same size on screen; with
		// half the size, the scale is halved too.
		if (currentCameraSize != Camera.main.orthographicSize) {
			currentCameraSize = Camera.main.orthographicSize;
			var ratio = currentCameraSize / originalCameraSize;
			transform.localScale = originalScale * ratio;
		}
	}
}
