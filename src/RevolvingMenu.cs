using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scroll menu.
/// </summary>
public class RevolvingMenu : MonoBehaviour {
	/// <summary>
	/// The lock type.
	/// </summary>
	public enum IngameMenuLock {
		NO_LOCK,
		FULL_LOCK,
		CCW_ONLY,
		CW_ONLY
	};

	/// <summary>
	/// The drag.
	/// </summary>
	private const float DRAG = 0.02f;

	/// <summary>
	/// The centering gravity.
	/// </summary>
	private const float CENTERING_GRAVITY = 250f;

	/// <summary>
	/// The centering position threshold.
	/// </summary>
	private const float CENTERING_POSITION_THRESHOLD = 0.005f;

	/// <summary>
	/// The centering velocity threshold.
	/// </summary>
	private const float CENTERING_VELOCITY_THRESHOLD = 0.01f;

	/// <summary>
	/// The padding percentage.
	/// </summary>
	public const float PADDING = 0.1f;
	
	/// <summary>
	/// The portratrit scale percentage.
	/// </summary>
	public const float SCALE = 0.7f;

	/// <summary>
	/// The time in seconds for the cursor to activate.
	/// </summary>
	private const float ACTIVATION_TIME = 0.05f;

	#region Menu Config
	/// <summary>
	/// The radius.
	/// </summary>
	[SerializeField]
	private float radius;

	/// <summary>
	/// The gap between elements.
	/// </summary>
	[SerializeField]
	private float gapBetweenElements;

	/// <summary>
	/// The direction of the rotation center relative to the menu.
	/// </summary>
	[SerializeField]
	private float centreDirection;
	
	/// <summary>
	/// Enables a mode where items can only rotate in discrete steps.
	/// This prevents the user from crossing item borders.
	/// </summary>
	[SerializeField]
	private bool stepMode;

	/// <summary>
	/// Whether the menu should restart loop when it hits the end of the list.
	/// </summary>
	[SerializeField]
	private bool loopElements = true;

	/// <summary>
	/// The angle between elements.
	/// </summary>
	private float angleBetweenElements;

	/// <summary>
	/// The half angle between elements.
	/// </summary>
	private float halfAngleBetweenElements;
	#endregion

	#region Element
	/// <summary>
	/// Element provider callback.
	/// </summary>
	private MenuElementProvider elementProvider;
	#endregion

	#region Physics config
	/// <summary>
	/// The rotation pivot.
	/// </summary>
	private Vector3 rotationPivot;

	/// <summary>
	/// The starting position.
	/// </summary>
	private Vector3 startingPosition;

	/// <summary>
	/// The parent canvas transform.
	/// </summary>
	private RectTransform parentCanvasTransform;
	#endregion

	#region State
	/// <summary>
	/// Whether the user is current dragging.
	/// </summary>
	private bool userIsDragging;

	/// <summary>
	/// Whether the user is currently holding.
	/// </summary>
	private bool userIsHolding;

	/// <summary>
	/// The accumulated angle.
	/// </summary>
	private float accumulatedAngle;

	/// <summary>
	/// The previous accumulated angle.
	/// </summary>
	private float previousAccumulatedAngle;

	/// <summary>
	/// The current menu velocity.
	/// </summary>
	private float currentMenuVelocity;

	/// <summary>
	/// The velocities buffer.
	/// Used to determine what the menu velocity should be when the user lets go.
	/// </summary>
	private float[] velocitiesBuffer = new float[10];

	/// <summary>
	/// Pointer to the position of the next slot.
	/// Also acts as a count of how many recorded velocities are in the buffer, 
	/// since it will only ever be the same as buffer length if the buffer overflows.
	/// 
	/// NB: When count becomes 0, it resets the buffer. This is how
	/// we determine what to put into the velocity with no input, as
	/// we only add item into the buffer when the user actually drags.
	/// </summary>
	private int nextVelocityBufferIndex;

	/// <summary>
	/// The touch down time.
	/// This is used to detect if the user is holding still to interact
	/// with an item.
	/// </summary>
	private float touchDownTime;

	/// <summary>
	/// The elements on the left of the current.
	/// Sorted by descending angle (close to zero to far), which should
	/// map to ascending indicies.
	/// </summary>
	private LinkedList<Element> elementsBefore = new LinkedList<Element>();

	/// <summary>
	/// The elements on the right of the current.
	/// Sorted by ascending angle (close to zero to far), which should
	/// map to descending indicies.
	/// </summary>
	private LinkedList<Element> elementsAfter = new LinkedList<Element>();

	/// <summary>
	/// The currently active element.
	/// This is the topmost element.
	/// </summary>
	private Element currentElement;

	/// <summary>
	/// The lock.
	/// </summary>
	public IngameMenuLock lockType;
	#endregion
	
	#region Interface options
	/// <summary>
	/// Whether to auto init.
	/// </summary>
	public bool AutoInit = true;

	/// <summary>
	/// Whether to peform any physics.
	/// </summary>
	public bool RunPhysics = true;
	#endregion

    #region Events
    public event System.Action<int> OnCurrentElementChanged;
    public event System.Action<bool> OnUserDraggingStatusChanged;
    #endregion

    /// <summary>
    /// Evaluated once when the class is first used, so the drag threshold follows the screen height
    /// at that moment and is compared against a squared pixel distance.
    /// </summary>
    private static float rotationSQRThreshold = Screen.height * 1.5f;

	#region Properties
	public bool UserIsDragging {
		get { return userIsDragging; }
	}
	#endregion

	#region Initialisation
	void Awake() {
		parentCanvasTransform =  GetComponentInParent<Canvas>().transform as RectTransform;
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start() {
		if (radius <= 1f) {
			Debug.LogError("Radius has to be set to a value > 1");
		}

		if (AutoInit) {
			Init();
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init() {
		// Needs a MenuElementProvider on the same game object; without one, the error is logged
		// and the menu stays uninitialised.
		MenuElementProvider elementProvider = GetComponent(typeof(MenuElementProvider)) as MenuElementProvider;

		if (elementProvider == null) {
			Debug.LogException(new MissingReferenceException("Revolving menu needs a menu element provider component attached to the same game object."));

			return;
		}

		Init(elementProvider);
	}

	/// <summary>
	/// Init the specified elementProvider.
	/// </summary>
	/// <param name="elementProvider">Element provider.</param>
	public void Init(MenuElementProvider elementProvider) {
		UpdatePivot(radius, centreDirection);
		elementProvider.Init();
		userIsDragging = false;
		userIsHolding = false;
		UpdateAngleBetweenElements();
		accumulatedAngle = 0.0f;

		this.elementProvider = elementProvider;

		// Clear runs after the provider is stored, because it destroys elements through that
		// provider.
		Clear();

		// Setup the initial current element.
		LoadAsCurrent(0, true);

		if (loopElements) {
			LoadPrevious(true);
		}

		LoadNext(true);

		RunPhysics = true;
	}
	#endregion

	/// <summary>
	/// Loads the element at the current index as the current element.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="initialGeneration">Whether it is the first time this element is being loaded this game.</param>
	private void LoadAsCurrent(int index, bool initialGeneration = false) {
		RectTransform element = elementProvider.GetElement(index, initialGeneration);
		currentElement = new Element(index, element);
		ResetElement(element);
	}

	/// <summary>
	/// Loads the element and wraps it on the correct side of the pivot.
	/// </summary>
	/// <returns>The and offset.</returns>
	/// <param name="index">Index.</param>
	/// <param name="i">The i value.</param>
	/// <param name="initialGeneration">Whether it is the first time this element is being loaded this game.</param>
	private Element LoadAndOffset(int index, int i, bool initialGeneration = false) {
		RectTransform element = elementProvider.GetElement(index, initialGeneration);
		Element menuElement = new Element(index, element);

		ResetElement(element);
		// Slot i sits i steps from the current element, plus the menu's present offset, so a newly
		// loaded item lines up with those already shown.
		RotateElementAroundPivot(element, i * angleBetweenElements + accumulatedAngle);

		return menuElement;
	}

	/// <summary>
	/// Loads the previous element on the left.
	/// </summary>
	/// <returns>The previous index.</returns>
	/// <param name="initialGeneration">Whether it is the first time this element is being loaded this game.</param>
	private int LoadPrevious(bool initialGeneration = false) {
		int previousIndex = 0;
		// With nothing on the left yet, start from the element just before the current one.
		if (elementsBefore.Count == 0) {
			// If there are no elements loaded on the left then load the element that lies just before the current one
			previousIndex = currentElement.index - 1;
		} else {
			// Otherwise, find the current smallest element
			previousIndex = int.MaxValue;
			foreach (Element e in elementsBefore) {
				if (e.index < previousIndex) {
					previousIndex = e.index;
				}
			}
			// The new left item is one below the smallest index already loaded; wrap to the last
			// index below zero.
			previousIndex--;
		}
		if (previousIndex < 0) {
			// With 5 items, index -1 wraps to 4.
			previousIndex = elementProvider.Count() - 1;
		}
		// The homogenous coordinate of the current element + 1
		int j = -elementsBefore.Count - 1;
		// Makes menu cyclical
		elementsBefore.AddFirst(LoadAndOffset(previousIndex, j, initialGeneration));
		return previousIndex;
	}

	/// <summary>
	/// Loads the next element on the right.
	/// </summary>
	/// <returns>The next index.</returns>
	/// <param name="initialGeneration">Whether it is the first time this element is being loaded this game.</param>
	private int LoadNext(bool initialGeneration = false) {
		int nextIndex = 0;
		if (elementsAfter.Count == 0) {
			nextIndex = currentElement.index + 1;
		} else {
			nextIndex = int.MinValue;
			foreach (Element e in elementsAfter) {
				if (e.index > nextIndex) {
					nextIndex = e.index;
				}
			}
			nextIndex++;
		}
		// Wraps past the last index to 0; Count must be non-zero or this divides by zero.
		nextIndex %= elementProvider.Count();
		int j = elementsAfter.Count + 1;
		// Makes menu cyclical
		elementsAfter.AddLast(LoadAndOffset(nextIndex, j, initialGeneration));
		return nextIndex;
	}

	/// <summary>
	/// Destroys all elements that are loaded. Removes the record of these elements.
	/// </summary>
	public void Clear() {
        // Destroy the current element
        if (currentElement.transform != null) {
	        elementProvider.DestroyElement(currentElement.transform);
        }
		// Destroy all elements before current
		foreach (Element before in elementsBefore) {
			elementProvider.DestroyElement(before.transform);
		}
		// Destroy all elements after current
		foreach (Element after in elementsAfter) {
			elementProvider.DestroyElement(after.transform);
		}
		elementsBefore.Clear();
		elementsAfter.Clear();
	}

	/// <summary>
	/// Destroys the smallest index.
	/// </summary>
	private void DestroySmallestIndex() {
		if (elementsBefore.Count > 0) {
			elementProvider.DestroyElement(elementsBefore.First.Value.transform);
			elementsBefore.RemoveFirst();
		}
	}

	/// <summary>
	/// Destroys the greatest index.
	/// </summary>
	private void DestroyGreatestIndex() {
		if (elementsAfter.Count > 0) {
			elementProvider.DestroyElement(elementsAfter.Last.Value.transform);
			elementsAfter.RemoveLast();
		}
	}

	#region Revolving Menu
	/// <summary>
	/// Updates the current element.
	/// </summary>
	private void UpdateCurrentElement() {
		// The current element only changes once the menu has turned more than half the spacing
		// away from it.
		if (Mathf.Abs(accumulatedAngle) > halfAngleBetweenElements) {
			// Triggers when angle is clockwise
			if (accumulatedAngle > 0f) {
				// Triggers when angle is more clockwise than half the angle between elements

				// Only "wrap" elements if we are looping, or if we are not at the first element
				if (loopElements || currentElement.index > 0) {
					// Destroy elements after the current

					DestroyGreatestIndex();

					// Add current
					elementsAfter.AddFirst(currentElement);

					// Promote first before
					currentElement = elementsBefore.Last.Value;
					// Requires a loaded element on the left; without looping the left list is
					// empty at index 0, which the index check above guards.
					elementsBefore.RemoveLast();

					// Remove offset caused by switching current with existing
					accumulatedAngle -= angleBetweenElements;

					if (loopElements || currentElement.index > 0) {
						LoadPrevious();
					}

                    // Call the callbacks
                    if (OnCurrentElementChanged != null)
                    {
                        OnCurrentElementChanged(currentElement.index);
                    }
				}
			} else {
				// Only wrap elements on the right if we are are looping, or if we are not at the last element
				int maxIndex = elementProvider.Count() - 1;
				if (loopElements || currentElement.index < maxIndex) {
					// Destroy elements before the current

					DestroySmallestIndex();

					// Add current
					elementsBefore.AddLast(currentElement);

					// Promote first after
					currentElement = elementsAfter.First.Value;
					// Requires a loaded element on the right, guarded by the last-index check when
					// not looping.
					elementsAfter.RemoveFirst();

					// Remove offset caused by switching current with existing
					accumulatedAngle += angleBetweenElements;

					if (loopElements || currentElement.index < maxIndex) {
						LoadNext();
					}

                    // Call the callbacks
                    if (OnCurrentElementChanged != null)
                    {
                        OnCurrentElementChanged(currentElement.index);
                    }
				}
			}

			// Update previous angle
			previousAccumulatedAngle = accumulatedAngle;
		}
	}

	/// <summary>
	/// Resets the position of an element to (0, 0, 0).
	/// </summary>
	/// <param name="element">Element.</param>
	private void ResetElement(RectTransform element) {
		// NB: This has been hacked to work for UI as it does match input 1:1 anymore
		// possibly because of image scaling

		Vector2 pivot = rotationPivot;
		// Converts the pivot from canvas pixels to a 0..1 anchor so that the element is anchored
		// at the rotation pivot.
		pivot.x /= parentCanvasTransform.sizeDelta.x;
		pivot.y /= parentCanvasTransform.sizeDelta.y;

		element.anchorMin = pivot;
		element.anchorMax = pivot;
		element.pivot = new Vector2(0.5f, 0.5f);
		// Offsets the element back to the canvas centre relative to the pivot anchor, so rotating
		// anchoredPosition swings it around the pivot.
		element.anchoredPosition3D = new Vector3((0.5f - pivot.x) * parentCanvasTransform.sizeDelta.x, (0.5f - pivot.y) * parentCanvasTransform.sizeDelta.y, 0);
	}

	/// <summary>
	/// Rotates an element around the rotation pivot.
	/// </summary>
	/// <param name="element">Element.</param>
	/// <param name="degrees">Degrees.</param>
	private void RotateElementAroundPivot(RectTransform element, float degrees) {
		// NB: This only works for object who are children of the same object as "As" axis
		// Rotation around pivot only works when the parent is on the page origin
		// since we are design to exist as part of a menu, we always have a parent that follows that axis

		Vector2 offset = element.anchoredPosition;

		Vector2 pos;
		// Negated so that positive degrees rotate clockwise on screen, matching the sign used by
		// the lock checks and by the element lists.
		float angle = -degrees * Mathf.Deg2Rad;
		pos.x = Mathf.Cos(angle) * offset.x - Mathf.Sin(angle) * offset.y;
		pos.y = Mathf.Sin(angle) * offset.x + Mathf.Cos(angle) * offset.y;
		element.anchoredPosition = pos;
	}

	/// <summary>
	/// Rotates the menu around the pivot in the given number of degrees.
	/// </summary>
	/// <param name="degrees">Degrees.</param>
	/// <param name="overrideLock">Whether to override user input lock.</param>
	private void RotateMenuAroundPivot(float degrees, bool overrideLock = false) {
		if (!overrideLock) {
			// Positive degrees are clockwise, so CCW_ONLY rejects positive and CW_ONLY rejects
			// negative rotation; FULL_LOCK rejects both.
			if (lockType == IngameMenuLock.FULL_LOCK ||
                (lockType == IngameMenuLock.CCW_ONLY && degrees > 0f) ||
                (lockType == IngameMenuLock.CW_ONLY && degrees < 0f))
			{
				return;
            }
		}

		// Rotate all the elements
		foreach(Element after in elementsAfter) {
			RotateElementAroundPivot(after.transform, degrees);
		}
		foreach(Element before in elementsBefore) {
			RotateElementAroundPivot(before.transform, degrees);
		}
		RotateElementAroundPivot(currentElement.transform, degrees);
		// The previous angle is kept for step mode, which stops the menu when the sign of the
		// offset flips.
		previousAccumulatedAngle = accumulatedAngle;
		accumulatedAngle += degrees;
	}

	/// <summary>
	/// Calculates the inertial velocity to be applied to the menu when the
	/// user lets go.
	/// </summary>
	private void CalculateInertialVelocity() {
		// Calculates the velocities for the last segment and uses it to calculate
		// the menu velocity 

		float velocityAccumulation = 0f;
		int velocityCount = 0;

		for (int i = 0; i < velocitiesBuffer.Length; i++) {
			velocityAccumulation += velocitiesBuffer[i];

			// Empty slots are zero and are left out of the average, so a short drag is not diluted
			// by unused slots.
			if (velocitiesBuffer[i] != 0) {
				velocityCount++;
			}

			// Clears each slot as it is read, so the next drag starts from an empty buffer.
			velocitiesBuffer[i] = 0;
		}

		if (velocityCount > 0) {
			// For example, slots of 100, 200 and 0 give (100 + 200) / 2 = 150 degrees per second.
			currentMenuVelocity = velocityAccumulation / velocityCount;
		} else {
			currentMenuVelocity = 0f;
		}
		
		nextVelocityBufferIndex = 0;
	}

	/// <summary>
	/// Rotates the menu with the velocity determined by the user's swipe.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	private void RotateMenuWithVelocity(float deltaTime) {
		// Terminate early if there is no velocity or position to update
		if (currentMenuVelocity == 0 &&
            accumulatedAngle == 0)
        {
	        return;
		}
		
		if (!loopElements) {
			// If we've reached the start of the list and are going further to the left,
			// Clamp the velocity to 0 to disallow it
			if (currentElement.index == 0 && 
                accumulatedAngle > halfAngleBetweenElements && 
                currentMenuVelocity > 0)
            {
				currentMenuVelocity = 0f;
			} else if (
                currentElement.index == elementProvider.Count() - 1 && 
                accumulatedAngle < -halfAngleBetweenElements && 
                currentMenuVelocity < 0) {
				// Similarly, clamp the velocity when we've reached the end of the list
				// and are going further to the right
				currentMenuVelocity = 0f;
			}
		}

		// Decelerate
		float v = Mathf.Abs(currentMenuVelocity);
		float v2 = currentMenuVelocity * currentMenuVelocity;
		// Drag grows with the square of velocity, so fast flings slow quickly; for example, 100
		// deg/s loses 0.02 * 10000 * dt = 200 * dt.
		currentMenuVelocity = Mathf.MoveTowards(currentMenuVelocity, 0, DRAG * v2 * deltaTime);
		
		// Center to current element
		if (accumulatedAngle > 0 ||
		    accumulatedAngle < 0) {
			// Pulls the velocity toward a target opposite to the offset, growing faster than
			// linearly with distance, by at most CENTERING_GRAVITY per second.
			currentMenuVelocity = Mathf.MoveTowards(currentMenuVelocity, -accumulatedAngle * (Mathf.Abs(accumulatedAngle) + 10), CENTERING_GRAVITY * deltaTime);
		}
		
		// Deaden velocity if close enough to center
		if (stepMode) {
            // Allow smaller displacement for step-mode
			if (Mathf.Abs(accumulatedAngle) < CENTERING_POSITION_THRESHOLD) {
				currentMenuVelocity = 0;
			}
			// In step mode, crossing zero means the current element was passed, so motion stops
			// there instead of overshooting into the next item.
			if (Mathf.Sign(previousAccumulatedAngle) != Mathf.Sign(accumulatedAngle)) {
				// Deaden velocity if we have crossed the current element
				currentMenuVelocity = 0;
			}
		} else if (Mathf.Abs(accumulatedAngle) < CENTERING_POSITION_THRESHOLD && v < CENTERING_VELOCITY_THRESHOLD) {
			currentMenuVelocity = 0;
	    }

		// Passes overrideLock so inertia and centring still run while the user lock is set.
		RotateMenuAroundPivot(currentMenuVelocity * deltaTime, true);
	}

	/// <summary>
	/// Rotates the menu with user input.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	private void RotateMenuWithUserInput(float deltaTime) {
		// Get vecetors
		Vector3 start = startingPosition - rotationPivot;
		Vector3 newPos = Input.mousePosition - rotationPivot;
		
		// Determine radians
		float angle = AngleSigned(start, newPos, Vector3.back);
		float angleBefore = accumulatedAngle;
		
		RotateMenuAroundPivot(angle, false);
		
		// Calculate Velocity
		startingPosition = Input.mousePosition;
		
		// Record the angle the menu turned, none when the lock rejected it
		velocitiesBuffer[nextVelocityBufferIndex] = (accumulatedAngle - angleBefore) / deltaTime;
		nextVelocityBufferIndex = (nextVelocityBufferIndex + 1) % velocitiesBuffer.Length;
	}

	/// <summary>
	/// Rotates the menu.
	/// This is the primary update loop for this class.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	private void RotateMenu(float deltaTime) {
		// Handle user input
		if (userIsHolding && userIsDragging) {
			// Follow the users movement while they hold and move
            RotateMenuWithUserInput(deltaTime);
		} else if (userIsHolding && (Time.time - touchDownTime) > ACTIVATION_TIME) {
			// Stop the menu if they hold still but don't move
			currentMenuVelocity = 0.0f;
		} else {
			// Continue to use the remaining menu velocity
			RotateMenuWithVelocity(deltaTime);
		}
	}
	#endregion
	#region Menu behaviours
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		if (!RunPhysics) {
			return;
		}
		
		// Rotates before checking input, so this frame's click and drag state applies from the
		// next frame.
		RotateMenu(Time.deltaTime);
		UpdateCurrentElement();

        if (Input.GetMouseButtonDown(0))
        {
            startingPosition = Input.mousePosition;

            userIsHolding = true;
            touchDownTime = Time.time;
        }
        else if (Input.GetMouseButton(0))
        {
            // Dragging starts only once the pointer has moved more than the threshold since touch
            // down; a shorter move still counts as a tap.
            if ((Input.mousePosition - startingPosition).sqrMagnitude > rotationSQRThreshold)
            {
                // Trigger the dragging start event
                if (!userIsDragging && OnUserDraggingStatusChanged != null)
                {
                    OnUserDraggingStatusChanged(true);
                }

                userIsDragging = true;
                userIsHolding = true;
                
                // Resets the reference so that the first rotation step measures only movement
                // after the threshold was crossed.
                startingPosition = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A release without a drag counts as a tap on the current element.
            if (!userIsDragging && userIsHolding)
            {
                // Simulate launch sequence for no user input if this is a click
                elementProvider.ElementSelected(currentElement.index, currentElement.transform);
            }
	        
	        // Runs on every release, so a tap also clears the buffer and sets the velocity from
	        // whatever it holds.
	        CalculateInertialVelocity();
            userIsHolding = false;

            // Trigger the dragging end event
            if (userIsDragging && OnUserDraggingStatusChanged != null)
            {
                OnUserDraggingStatusChanged(false);
            }
            userIsDragging = false;
		}
	}
	#endregion

	/// <summary>
	/// Updates the position of the 0 deg pivot.
	/// </summary>
	/// <param name="radius">Menu radius.</param>
	/// <param name="centreDirection">Angle to center.</param>
	public void UpdatePivot(float radius, float centreDirection) {
		this.radius = radius;
		this.centreDirection = centreDirection;
		float width = parentCanvasTransform.rect.width;
		float height = parentCanvasTransform.rect.height;
		// Calculate rotation pivot
		Vector3 center = new Vector3(width / 2, height / 2, 0);
		float minSize = Mathf.Min(width, height);
		// radius is a multiple of the shorter canvas side, so the pivot sits radius times that
		// length away from the canvas centre in centreDirection.
		float xOffset = Mathf.Cos(centreDirection * Mathf.Deg2Rad) * radius * minSize;
		float yOffset = Mathf.Sin(centreDirection * Mathf.Deg2Rad) * radius * minSize;
		rotationPivot = center + new Vector3(xOffset, yOffset, 0);
	}

	/// <summary>
	/// Updates the angle between elements.
	/// </summary>
	public void UpdateAngleBetweenElements() {
		// Asin(1 / radius) needs radius above 1, which is why Start logs an error otherwise; with
		// radius 2 the base angle is 30 degrees before the gap is added.
		angleBetweenElements = Mathf.Asin(1 / radius) * Mathf.Rad2Deg;
		angleBetweenElements += gapBetweenElements;
		// Half the spacing is the point past which UpdateCurrentElement swaps the current element,
		// so the centre item changes at the midpoint between two items.
		halfAngleBetweenElements = angleBetweenElements / 2;
	}

	#region Helpers
	/// <summary>
	/// Gets the angle between two vectors.
	/// </summary>
	/// <returns>The angle in degrees.</returns>
	/// <param name="v1">V1.</param>
	/// <param name="v2">V2.</param>
	/// <param name="normal">Normal.</param>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 normal) {
		// Atan2 of the cross product along the normal against the dot product gives a signed angle
		// in -180..180 degrees.
		return Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}
	#endregion
}
