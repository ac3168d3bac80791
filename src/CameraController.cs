using UnityEngine;

/// <summary>
/// A singleton that forwards input to CameraZoom and CameraMovement; both have to be assigned in
/// the inspector.
/// </summary>
public class CameraController : MonoBehaviour {

	/*--we should keep only one instance of the CameraController at any
		time in the game. The other tries to get themselves destroyed*/
	public static CameraController Instance {get; internal set;}

	[SerializeField] private CameraZoom camZoom;

	[SerializeField] private CameraMovement camMove;
	
	private void Awake () {
		if(Instance == null)
		{
			Instance = this; 
		} else {
			Debug.LogWarning("There is another CameraController in the scene."
							+" This instance of the script will be destroyed.");
			// Only the duplicate component is destroyed; its GameObject remains.
			Destroy(this);
		}
	}
	
	//--when this object is destroyed
	private void OnDestroy () {
		//--reset the instance of the controller
		if (Instance == this) {
			// Only the registered instance clears the slot, so a destroyed duplicate leaves the
			// live one in place.
			Instance = null;
		}
	}

	//--reset all the information of the camera to its default values
	//--this will be called when we change level or close the projectile menu,
	//-- or switch projectiles in a level
	public void ResetCamera () {
		camZoom.ResetZoom();
	}
	
	// Basically the camera gets moved to where the user dragged in world coordinates
	public void UserDraggedAtCoordinates(Vector3 draggingWorldCoordinates) {
		camMove.UserDraggedAtCoordinates(draggingWorldCoordinates);
	}
	//--this is for moving the world around the camera
	public void WorldTranslation (Vector3 translationInWorldCoordinates) {
		camMove.WorldTranslation(translationInWorldCoordinates);
	}

	//--this is to control the zooming in and out of the camera
	public void PinchZoom (float distanceInPixels, Vector3 preservePoint) {
		camZoom.PinchZoom(distanceInPixels, preservePoint);
	}

	public void SetupCameraForLevel(Level level) {
		// Collect projectile rigidbodies
		var projectiles = level.GetProjectiles();
		// This array is filled but never passed on.
		var rb = new Rigidbody2D[projectiles.Length];
		for (int j = 0; j < projectiles.Length; j++) {
			rb[j] = projectiles[j].GetComponent<Rigidbody2D>();
		}

		// The level has to be set before the bounding box, because SetBoundingBox can resize the
		// zoom limits.
		camMove.SetCurrentLevel (level);
		camZoom.SetCurrentLevel (level);
		//--send the bounding box to the camera
		camMove.SetBoundingBox (level.GetBoundingBox());
	}

	//--this is to control the zooming in and out of the camera
	//--by zooming, we refer to modifying the orthographicSize 
	//--of Unity's Camera component
	public void ChangeZoom (float zoomChangeAmount) {
		camZoom.ChangeZoom(zoomChangeAmount);
	}

	//--to be triggered by a MouseUp event
	public void StopZooming () {
		camZoom.StopZooming();
	}
}
