using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraZoom : MonoBehaviour {
	/// <summary>
	/// Extra world units added to the widest projectile offset, so edge projectiles stay in view.
	/// </summary>
	private const float MULTI_PROJECTILE_ZOOM_PADDING = 1f;
	private const float TIME_BEFORE_ZOOMING_BACK_IN = 3f;
	[SerializeField]
	protected CameraMovement cameraMovement;
	[SerializeField]
	protected float minCameraSize;
	[SerializeField]
	protected float maxCameraSize;
	[SerializeField]
	protected float zoomAnimationSpeed;
	// How much the camera zooms per pixel we pinch (each pixel in the iPad is 0.03 cm)
	[SerializeField]
	protected float zoomPerScreenHeightPinched;
	protected float defaultZoom;
	private Level currentLevel;
	private bool autoZoomed;
	private float zoomBeforeAutoZoom;

	public bool IsZoomedIn {
		get { return zoomedIn; }
	}
	public float CurrentZoom {
		get {
			if (cam == null) {
				return 0;
			}
			return cam.orthographicSize;
		}
	}

	protected float targetZoom;
	protected Camera cam;
	protected CameraMovement camFollow;
	private bool zoomedIn;
	private bool coroutineRunning;
	private float defaultDistanceBound;
	private float lastZoomOutTime;

	////////////////////////////// Standard MonoBehaviour functions /////////////////////////////
	void Awake () {
		cam = GetComponent<Camera>();
		if (cam == null) {
			Debug.LogError("Camera not found!");
		}
		camFollow = GetComponent<CameraMovement> ();
	}
	
	void Start() {
		// Swapped when reversed so Clamp always gets min ≤ max.
		if (minCameraSize > maxCameraSize) {
			var tempValue = maxCameraSize;
			maxCameraSize = minCameraSize;
			minCameraSize = tempValue;
		}
		if ( camFollow != null ) {
			defaultDistanceBound = camFollow.upperDistanceBound;
		}
		this.defaultZoom = cam.orthographicSize;
	}

	//--stop any coroutines in the works that have anything to do with camera zooming. This
	//--will be called on an onMouseUp event
	public void StopZooming() {
		StopAllCoroutines ();
		coroutineRunning = false;
	}
	
	public float SetZoom (float cameraSize) {

		return SetZoom(cameraSize, zoomAnimationSpeed);
	}
	
	// This function basically sets the target zoom to the size value. The return amount indicates by how much the zoom was modified
	protected float SetZoom (float cameraSize, float speedOfZoom) {

		//--the camera zoom is already at requested zoom amount, and no animation moves it away
		if (cameraSize == CurrentZoom && !coroutineRunning) {
			return 0;
		}

		//--clamp the input size to the camera size range
		targetZoom = Mathf.Clamp(cameraSize, minCameraSize, maxCameraSize);

		//--zoom modifier amount.
		var changeAmount = targetZoom - CurrentZoom;

		//--if the zooming coroutine is not already running
		if (!coroutineRunning) {
			StartCoroutine(SmoothZoom (speedOfZoom));
		}
		return changeAmount;
	}

	protected void UpdateCameraFollow(float targetZoom) {
		if (camFollow != null) {
			// Follow distance scales with zoom; at double the default size the upper bound
			// doubles.
			camFollow.upperDistanceBound = (targetZoom / this.defaultZoom) * defaultDistanceBound;
			camFollow.BoundCamera ();
		}
	}
	
	// Changes the camera's zoom smoothly towards the target zoom
	private IEnumerator SmoothZoom (float animationSpeed) {
		coroutineRunning = true;
		while (cam.orthographicSize != targetZoom) {
			// The step shrinks as the gap closes, and the +0.5 keeps it from reaching zero, so the
			// loop ends.
			cam.orthographicSize = Mathf.MoveTowards (cam.orthographicSize, 
			                                          targetZoom, 
			                                          Time.deltaTime*animationSpeed*(Mathf.Abs(cam.orthographicSize-targetZoom)+0.5f));
			UpdateCameraFollow (cam.orthographicSize);
			yield return null;
		}
		coroutineRunning = false;
	}
	
	//////////////////////////// Stuff that the world can access //////////////////////////////////

	// Modify zooming
	public void ChangeZoom(float changeAmount) {
		SetZoom (CurrentZoom + changeAmount);
		UpdateCameraFollow (targetZoom);
	}
	
	public void ResetZoom() {
		SetZoom(maxCameraSize);
	}
	
	// Zooms in the camera and projectiles, if any
	public void ZoomIn() {
		zoomedIn = true;
		SetZoom(minCameraSize);
		UpdateCameraFollow (minCameraSize);
	}
	
	// Zooms out the camera and projectiles, if any
	public void ZoomOut() {
		zoomedIn = false;
		SetZoom(maxCameraSize);
		UpdateCameraFollow (maxCameraSize);
	}
	
	// Zoom in if we are out and out if we are in
	public void ToggleZoom() {
		if (zoomedIn) {
			ZoomOut();
		} else {
			ZoomIn();
		}
	}
	
	// Zooms with pinching. The pinch distance came from the PinchEvent structure
	public void PinchZoom(float distanceInPixels) {
		// Stops any coroutine that was running before
		StopAllCoroutines();
		coroutineRunning = false;
		
		// Update the zoom accordingly
		float zoomAmount = -(distanceInPixels / Screen.height) * zoomPerScreenHeightPinched;
		cam.orthographicSize += zoomAmount;
		cam.orthographicSize = Mathf.Clamp (cam.orthographicSize, minCameraSize, maxCameraSize);
		UpdateCameraFollow (cam.orthographicSize);
	}

	// Scales without changing the point that distanceInPixels is in. Requires this to be attached to a camera
	// with a pan component attached
	public void PinchZoom(float distanceInPixels, Vector3 preservePoint) {
		
		//--the input coordinates came from Input.Touch.position, which are screen coordinates
		//--thus we need to convert the screen coordinates to world coordinates so that we 
		//--can pass that information to the camera.
		Vector2 firstWorldPos = cam.ScreenToWorldPoint(preservePoint);
		
		//--call the original PinchZoom function that takes a float format
		PinchZoom (distanceInPixels);
		
		// Shifting by the moved world point keeps the content under the fingers fixed while
		// zooming.
		Vector2 secondWorldPos = cam.ScreenToWorldPoint(preservePoint);

		// Separate the zooming and panning functionalities if this component is with a CameraMovement
		if (cameraMovement != null) {
			cameraMovement.WorldTranslation (firstWorldPos - secondWorldPos);
		} else {
			transform.Translate (firstWorldPos - secondWorldPos);
		}
	}

	public void SetCurrentLevel(Level level) {
		this.currentLevel = level;
	}

	//--whenever the level's bounding box is known, set the camera's maxCameraSize to be a fraction
	// of the bounding box, so we never capture the pixel of the background squares anymore
	public void SetMaxCameraSize (float newSize) {
		// Never set below the minimum, so the zoom range stays valid.
		maxCameraSize = Mathf.Max (newSize, minCameraSize);
	}

	private void ZoomToFitProjectiles() {
		ICollection<Rigidbody2D> projectiles = currentLevel.GetActiveProjectiles();
		if (projectiles.Count <= 1) {
			return;
		}
		Vector2 maxAbsDistance = Vector2.zero;
		foreach (var p in projectiles) {
			var projDist = (Vector2) (p.transform.position - this.cam.transform.position);
			projDist.x = Mathf.Abs (projDist.x);
			projDist.y = Mathf.Abs (projDist.y);
			// For zoom finding purposes, fix height and only adjust width
			if (maxAbsDistance.x < projDist.x) {
				maxAbsDistance.x = projDist.x;
			}
			if (maxAbsDistance.y < projDist.y) {
				maxAbsDistance.y = projDist.y;
			}
		}
		// The horizontal offset is turned into an orthographic size by dividing by the aspect; the
		// vertical offset gets 1 unit of padding.
		maxAbsDistance.x = (maxAbsDistance.x + MULTI_PROJECTILE_ZOOM_PADDING) / cam.aspect;
		maxAbsDistance.y ++;
		float targetSize = Mathf.Max (maxAbsDistance.x, maxAbsDistance.y);
		// Zooming back in is held off until TIME_BEFORE_ZOOMING_BACK_IN seconds after the last
		// zoom out, which stops the view from flickering.
		if (targetSize < CurrentZoom && Time.realtimeSinceStartup - this.lastZoomOutTime < TIME_BEFORE_ZOOMING_BACK_IN) {
			targetSize = CurrentZoom;
		} else {
			this.lastZoomOutTime = Time.realtimeSinceStartup;
		}
		// It never zooms in past the size the user had before the flight started.
		SetZoom (Mathf.Max(targetSize, this.zoomBeforeAutoZoom), zoomAnimationSpeed/4);
		this.autoZoomed = true;
	}

	void Update() {
		// GameController.Instance is required while a level is set.
		if (currentLevel && GameController.Instance.IsInFlight) {
			ZoomToFitProjectiles();
		} else {
			if (this.autoZoomed) {
				// Keeps the current size once the flight ends, so an auto zoom does not snap back.
				SetZoom(CurrentZoom, zoomAnimationSpeed / 3);
				this.autoZoomed = false;
			}
			// Save it for when the projectile auto-zooms again
			this.zoomBeforeAutoZoom = CurrentZoom;
		}
	}
}
