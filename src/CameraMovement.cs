using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraMovement : MonoBehaviour {
	/// <summary>
	/// The share of the screen height covered by the bottom panel; the bounds and the zoom both
	/// subtract it.
	/// </summary>
	const float BOTTOM_PANEL_SCREEN_PORTION = 0.09f;

	//--Left, right, top, bot paddings of the bounding box
	//--so that the camera always stays within those coordinates
	const float BBOX_PADDING_LEFT = 1f;
	const float BBOX_PADDING_RIGHT = 1f;
	const float BBOX_PADDING_TOP = 1f;
	const float BBOX_PADDING_BOTTOM = 1f;
	
	const float DRAG_PANNING_ACTIVATION_DISTANCE = 0.05f;
	const float DRAG_PANNING_MAX_SPEED = 0.35f;
	//how long it takes for the camera to get to the projectile when we click the projectile name in the menu
	const float TIME_TO_MOVE_TO_POSITION = 1f;
	
	/// <summary>
	/// In world units the view height is twice orthographicSize, and the width is that height times
	/// the aspect.
	/// </summary>
	public static float CameraHeight {
		get {return Camera.main.orthographicSize * 2;}
	}
	public static float CameraWidth {
		get {return CameraHeight * Camera.main.aspect;}
	}
	// enable to find and initialise the first level on start
	public bool autoInit;
	[SerializeField]
	public float upperDistanceBound;
	[SerializeField]
	public float lowerDistanceBound;
	/// <summary>
	/// Set again while no projectile is active, so the next multi-projectile follow first records a
	/// baseline.
	/// </summary>
	protected bool firstIterationOfMultipleFollow = true;

	protected bool boundingBoxSet;
	protected Bounds boundingBox;			// this is where the camera can't go past

	protected Vector3 cameraVelocity;			// This is the velocity that the camera has at a given moment

	// We will just store these for efficiency
	protected float sqrMaxDistMinusMinDist;	// this is the maximum possible distance between minimum and maximum distance the camera can be at from the projectile
	protected float sqrMinDist;			// this is the distance the camera can start at from the projectile

	protected Vector3 defaultPosition;
	protected Vector3 targetPos;				// This is only used for when the camera is going to the projectile
	protected bool coroutineRunning;
	private float lastNumberOfProjectiles;
	private Vector3 lastAvgPosition;

	CameraZoom camZoom;

	private Level currentLevel;

	public void SetCurrentLevel(Level level) {
		this.currentLevel = level;
	}
	
	///////////////////////////////////////////////////////////////////////////
	public void SetBoundingBox( GameObject boundingBox ) {
		if (boundingBox == null) {
			Debug.LogWarning("Null bounding box received.");
			this.boundingBoxSet = false;
			return;
		}
			
		// The box object's lossy scale is read as its full width and height, then padded by 1 unit
		// on each side; a 10x6 box becomes 12x8.
		var bBoxCenter = boundingBox.transform.position;
		var xSize = boundingBox.transform.lossyScale.x / 2;
		var ySize = boundingBox.transform.lossyScale.y / 2;
		var boundMin = new Vector2 (bBoxCenter.x - xSize - BBOX_PADDING_LEFT,
									bBoxCenter.y - ySize - BBOX_PADDING_BOTTOM);
		var boundMax = new Vector2 (bBoxCenter.x + xSize + BBOX_PADDING_RIGHT,
									bBoxCenter.y + ySize + BBOX_PADDING_TOP);
		this.boundingBox = new Bounds ();
		this.boundingBox.SetMinMax (boundMin, boundMax);
		this.boundingBoxSet = true;

		// setting maximum and minimum zoom
		if (camZoom) {
			// The largest size is the smaller of the padded half height and the half width over
			// the aspect, plus 30%. For extents (6,4) at aspect 2, min(4.36,3) is 3, which gives
			// 3.9.
			float maxZoomValue = this.boundingBox.extents.y;
			maxZoomValue += maxZoomValue * BOTTOM_PANEL_SCREEN_PORTION;		// padding for the bottom panel

			float xHalfWidth = this.boundingBox.extents.x;
			maxZoomValue = Mathf.Min ( maxZoomValue, xHalfWidth / Camera.main.aspect);

			maxZoomValue += 3*(maxZoomValue/10);

			camZoom.SetMaxCameraSize(maxZoomValue);
		}
	}
	
	// Moves the camera by the specified translation
	public void WorldTranslation(Vector3 translationInWorldCoordinates) {
		transform.Translate(translationInWorldCoordinates);
		BoundCamera ();
	}
	
	// Basically the camera gets moved to where the user dragged in world coordinates, up to a certain distance
	public void UserDraggedAtCoordinates(Vector3 draggingWorldCoordinates) {
		draggingWorldCoordinates.z = 0;
		// Screen bounds in world units around the camera, used to find how close the drag is to an
		// edge.
		Bounds screenBounds = new Bounds(transform.position, 
										new Vector3(CameraWidth, CameraHeight));
		
		// We find out how far we should pan the camera away from the middle of the screen
		float xDistFromScreenCenter = draggingWorldCoordinates.x - screenBounds.center.x;
		float yDistFromScreenCenter = draggingWorldCoordinates.y - screenBounds.center.y;
		
		// This figures out how much distance we should pan the camera away from the screen center.
		// Before that, we make sure the scale to which the camera is allowed to move only up to DRAG_PANNING_ACTIVATION_DISTANCE
		// bigger than the ACTIVATION_DISTANCE for the pan to start
		float screenXActivationDistance = screenBounds.size.y * DRAG_PANNING_ACTIVATION_DISTANCE;
		float screenYActivationDistance = screenBounds.size.y * DRAG_PANNING_ACTIVATION_DISTANCE;
		
		float maxCameraXPan = screenBounds.extents.x - screenXActivationDistance;
		float maxCameraYPan = screenBounds.extents.y - screenYActivationDistance;
		
		// Just transform the camera's position by the distances so it stays on a certain direction defined by the drag
		if (Mathf.Abs(xDistFromScreenCenter) >= maxCameraXPan || Mathf.Abs(yDistFromScreenCenter) >= maxCameraYPan)
		{
			Vector3 direction = new Vector3 (xDistFromScreenCenter, yDistFromScreenCenter, 0);
			WorldTranslation (direction.normalized * (DRAG_PANNING_MAX_SPEED * screenBounds.size.y * Time.deltaTime));
		}
	}
	
	// Moves towards a certain position
	public void MoveToPosition(Vector2 position) {
		targetPos = position;
		targetPos.z = transform.position.z;
		// If a move is already running, only its target changes; the running coroutine keeps its
		// first start position and time.
		if (!coroutineRunning) {
			StartCoroutine(SmoothTranslation ());
		}
	}

	//--move the camera to its default position
	public void ResetPosition() {
		MoveToPosition(defaultPosition);
	}

	//////////////////////// standard MonoBehaviour functions ////////////////////
	void Awake() {
		camZoom = GetComponent<CameraZoom>();
	}
	
	void Start() {
		// Find and init first level found
		if (autoInit) {
			var levelsInGame = GameObject.FindGameObjectsWithTag("Level");
			foreach (var level in levelsInGame) {
				var levelScript = level.GetComponent<Level> ();
				if (levelScript) {
					if (!levelScript.IsInitialised) {
						levelScript.Init(false);
					}
					SetCurrentLevel (levelScript);
					break;
				}
			}
		}
		
		// Do this operation here to avoid multiplying two constants every frame
		sqrMaxDistMinusMinDist = upperDistanceBound*upperDistanceBound;
		// The cached value is upper squared minus lower squared; for bounds 5 and 2 that is 21.
		sqrMinDist = lowerDistanceBound*lowerDistanceBound;
		sqrMaxDistMinusMinDist -= sqrMinDist;
		
		// save the object's position for later use
		defaultPosition = transform.position;
	}

	// Moves towards a certain position in a more smooth way
	private IEnumerator SmoothTranslation() {
		coroutineRunning = true;
		float timePassed = 0;
		Vector3 originalPos = transform.position;
		// Ends on exact equality, which holds once mu reaches 1, where Lerp returns the target
		// exactly. That takes TIME_TO_MOVE_TO_POSITION seconds.
		while (transform.position != targetPos) {
			timePassed += Time.deltaTime;
			float t = Mathf.Min(timePassed / TIME_TO_MOVE_TO_POSITION, 1);
			// A cosine ease-in/out mapping t from 0..1 to mu from 0..1; t=0.5 gives mu=0.5.
			float mu = (1 - Mathf.Cos(t * Mathf.PI)) / 2;
			transform.position = Vector3.Lerp(originalPos, targetPos, mu);
			yield return null;
		}
		coroutineRunning = false;
	}
	
	private Vector3 GetProjectilesAveragePosition(IEnumerable<Rigidbody2D> projectiles) {
		Vector3 avgPos = Vector3.zero;
		int count = 0;
		foreach (var p in projectiles) {
			avgPos += p.transform.position;
			count++;
		}
		// With no projectiles the result stays at the origin, and dividing by zero is avoided.
		if (count > 0) {
			avgPos /= count;
		}
		return avgPos;
	}
	
	
	private ICollection<Rigidbody2D> GetCurrentLevelActiveProjectiles() {
		if (currentLevel) {
			return currentLevel.GetActiveProjectiles ();
		}
		return new List<Rigidbody2D> ();
	}
	
	private Rigidbody2D GetFirstNonKinematicProjectile(ICollection<Rigidbody2D> projectiles) {
		foreach (var p in projectiles) {
			if (!p.isKinematic) {
				return p;
			}
		}
		return null;
	}
	
	//How to use MoveTowards: http://docs.unity3d.com/ScriptReference/Vector3.MoveTowards.html
	protected void MoveToProjectile () {
		// Average for multiple projectiles
		Vector2 screenToCamProjDist = GetProjectilesAveragePosition (GetCurrentLevelActiveProjectiles()) - transform.position;

		//get squared distance between projectile and camera
		float screenToCamDist = screenToCamProjDist.sqrMagnitude;

		//via square distance - it's faster!
		if (screenToCamDist > upperDistanceBound*upperDistanceBound) {
			//the new position is clamped within the movement zone
			Vector3 movementVector = Vector2.ClampMagnitude (screenToCamProjDist, 
			                                                screenToCamProjDist.magnitude - lowerDistanceBound);

			//update camera position:
			transform.position = transform.position + movementVector;
		}
	}
	
	public void BoundCamera() {
		if (!boundingBoxSet) {
			return;
		}

		// gets the height and width of the camera + bottom panel
		float height = CameraHeight;
		float width = height * Camera.main.aspect;

		// does the same but without the bottom panel
		float bottomPanelHeight = height * BOTTOM_PANEL_SCREEN_PORTION;
		height -= bottomPanelHeight;

		Vector3 camDimensions = new Vector3 (width, height, 0);
		camDimensions /= 2;									// half width and height of the camera + bottom panel

		// half width and height of the camera, not including the bottom panel
		Vector2 maxBoundedExtents = boundingBox.extents - camDimensions;

		// The offset is measured from the box centre, and the view centre is raised by half the
		// panel so the panel area counts as off-screen.
		Vector2 camPosition = transform.position + (Vector3.up*(bottomPanelHeight/2)) - boundingBox.center;
		Vector2 cameraSigns = new Vector2 (Mathf.Sign (camPosition.x), Mathf.Sign (camPosition.y));
		
		// For each axis, the allowed half-range is taken on the same side the camera is on.
		maxBoundedExtents.Scale (cameraSigns);
		Vector2 distanceOutOfBounds = maxBoundedExtents - camPosition;

		// out of bounds in the x axis AND in the x side
		distanceOutOfBounds.x = (distanceOutOfBounds.x * camPosition.x >= 0) ? 0 : distanceOutOfBounds.x;
		distanceOutOfBounds.y = (distanceOutOfBounds.y * camPosition.y >= 0) ? 0 : distanceOutOfBounds.y;

		// moves the camera x units to be inside the bounding box
		transform.Translate (distanceOutOfBounds);

		// center camera in an axis if the camera is bigger than the bounding box in that axis
		Vector3 camPos = transform.position;
		// When the view is wider or taller than the box, it is centred on that axis instead of
		// being clamped.
		camPos.x = (width > boundingBox.size.x) ? boundingBox.center.x : camPos.x;
		camPos.y = (height > boundingBox.size.y) ? boundingBox.center.y - bottomPanelHeight/2 : camPos.y;
		
		transform.position = camPos;
	}
	
	private static Vector2 AbsoluteVector(Vector2 v) {
		return new Vector2 (Mathf.Abs (v.x), Mathf.Abs (v.y));
	}
	
	// returns true if the function wants to update the camera's position
	private bool UpdateVelocityForASingleProjectile(float deltaTime, Rigidbody2D projectile) {
		if (!projectile) {
			return false;
		}

		// The velocity is reset every step, so it never carries over between frames.
		Vector2 screenToCamProjDist = projectile.transform.position - transform.position;

		// bounds the camera
		cameraVelocity = Vector2.zero;

		// distances are abstracted as a scale relative to min and max distances
		Vector2 distanceScale = AbsoluteVector(screenToCamProjDist) / upperDistanceBound;

		// follows the projectile in the direction 
		cameraVelocity = projectile.velocity;
		cameraVelocity.Scale (distanceScale);

		// if it's following the trajectory when considering the x and y separately
		if (screenToCamProjDist.x * projectile.velocity.x <= 0) {
			cameraVelocity.x = 0;
		}
		if (screenToCamProjDist.y * projectile.velocity.y <= 0) {
			cameraVelocity.y = 0;
		}

		// adds an extra cameraVelocity
		if (distanceScale.x > 1 || distanceScale.y > 1) {
			// just following the projectile if outside of the bounds
			Vector3 direction = screenToCamProjDist;
			direction = direction.normalized;
			direction *= upperDistanceBound*upperDistanceBound;

			// if distanceScale is 1 don't try to follow the projectile perfectly
			distanceScale.x = Mathf.Max (0,(distanceScale.x - 1));
			distanceScale.y = Mathf.Max (0,(distanceScale.y - 1));

			direction.Scale (distanceScale);
			cameraVelocity += direction;
		}
		return true;
	}

	// returns true if the function wants to update the camera's position
	private bool UpdateVelocityForMultipleProjectiles(float deltaTime, ICollection<Rigidbody2D> projectiles) {
		// Without an instance, the follow still runs.
		if (GameController.Instance && !GameController.Instance.IsInFlight) {
			return false;
		}

		Vector3 averagePosition = GetProjectilesAveragePosition (projectiles);

		// If this is the first iteration it means the projectile was probably just thrown, and we need
		// to store where the projectile is, so we can take the difference in the next
		if (firstIterationOfMultipleFollow || lastNumberOfProjectiles != projectiles.Count) {
			firstIterationOfMultipleFollow = false;
			lastAvgPosition = averagePosition;
			lastNumberOfProjectiles = projectiles.Count;
			return false;
		}

		Vector2 screenToCamProjDist = averagePosition - transform.position;

		// bounds the camera
		cameraVelocity = Vector2.zero;

		// distances are abstracted as a scale relative to min and max distances
		Vector2 distanceScale = AbsoluteVector(screenToCamProjDist) / upperDistanceBound;

		// follows the projectile in the direction 
		var averageVelocity = (averagePosition - lastAvgPosition) / deltaTime;
		cameraVelocity = averageVelocity;
		cameraVelocity.Scale (distanceScale);

		// if it's following the trajectory when considering the x and y separately
		if (screenToCamProjDist.x * averageVelocity.x <= 0) {
			cameraVelocity.x = 0;
		}
		if (screenToCamProjDist.y * averageVelocity.y <= 0) {
			cameraVelocity.y = 0;
		}

		// adds an extra cameraVelocity
		if (distanceScale.x > 1 || distanceScale.y > 1) {
			// just following the projectile if outside of the bounds
			Vector3 direction = screenToCamProjDist;
			direction = direction.normalized;
			direction *= upperDistanceBound*upperDistanceBound;

			// if distanceScale is 1 don't try to follow the projectile perfectly
			distanceScale.x = Mathf.Max (0,(distanceScale.x - 1));
			distanceScale.y = Mathf.Max (0,(distanceScale.y - 1));

			direction.Scale (distanceScale);
			cameraVelocity += direction;
		}

		lastAvgPosition = averagePosition;
		lastNumberOfProjectiles = projectiles.Count;

		return true;
	}
	
	void FixedUpdate() {
		var activeProjectiles = GetCurrentLevelActiveProjectiles ();
		if (activeProjectiles == null || activeProjectiles.Count == 0) {
			firstIterationOfMultipleFollow = true;
			return;
		}
		if (activeProjectiles.Count == 1) {
			// Assumes the collection is a List; any other type would make this cast yield null and
			// the index throw.
			if (!UpdateVelocityForASingleProjectile(Time.deltaTime, (activeProjectiles as List<Rigidbody2D>)[0])) {
				return;
			}
		} else {
			if (!UpdateVelocityForMultipleProjectiles(Time.deltaTime, activeProjectiles)) {
				return;
			}
		}

		// moves so the projectile stays in the camera
		transform.Translate(cameraVelocity * Time.deltaTime);

		// moves so the camera is within the bounding box
		BoundCamera();
	}
}
