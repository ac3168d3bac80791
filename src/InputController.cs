/*
 * Routes touch input for level editing. Two fingers pinch-zoom the camera. One finger picks a
 * placeable from a panel preview or the game area and drags it, snapped to a GRID_SIZE grid when
 * enabled and scaled by the movement multiplier; it can also return the placeable to the panel, or
 * pan the camera when nothing is held. A second tap within DOUBLE_CLICK_TIME toggles fine
 * movement, and every press and release goes to the command history for undo. history and gridSnap
 * exist only after a level-loaded event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
    public const float GRID_SIZE = 0.2f;
    /// <summary>
    /// Not referenced.
    /// </summary>
    private const float VERT_DRAG_RATIO_TO_DISABLE = 0.034f; //This approximates the width of the dragging HUD element
    /// <summary>
    /// Squared world distance: during fine movement the finger must be within 0.6 units of the held
    /// placeable for it to return to the panel.
    /// </summary>
    private const float MAX_SQR_DIST_TO_UNSPAWN = 0.36f; //Magically calculated.
    private const int SELECTABLE_AREA_LAYER_NUMBER = 12; //It is not the best practice to use numbers instead of layer names, but it is faster in performance and avoids overheads
    /// <summary>
    /// The radius scales with zoom; e.g. orthographicSize 5 gives a 0.65-unit circle around the
    /// touch.
    /// </summary>
    private const float SCREEN_SELECTION_VERTICAL_PORTION = 0.13f; //This is the portion of the vertical size of the orthographic camera that represents the selection area radius
    private const int UNDO_SIZE = 30; //Size of the buffer storing the last commands
    private const float DEFAULT_MOVEMENT_MULTIPLIER = 1;
    private const float FINE_MOVEMENT_MULTIPLIER = 0.35f;
    private const float DOUBLE_CLICK_TIME = 0.215f;
    public delegate void FineMovementToggleDelegate(bool fineMovementEnabled);
    public event FineMovementToggleDelegate OnFineMovementToggled;
    public static InputController instance;

    public float MoveMultiplier { get; private set; }

    [SerializeField]
    private GameController gameController;
    [SerializeField]
    private LevelLoader levelLoader;
    [SerializeField]
    private PlaceablesPanel placeablesPanel;
    [SerializeField]
    private Animator fineMovementAnimation;
    [SerializeField]
    private AudioClip fineMovementSound;
    /// <summary>
    /// World position of the previous touch sample; drag deltas are measured from it and it
    /// advances after each drag step, while panning keeps it at the press point.
    /// </summary>
    private Vector3 mouseDownWorldPosition;
    private Image selectedPreview;
    private Placeable selectedPlaceable;
    private float previousInterfingerDistance;
    private float previousMouseDownTime;
    private Vector3 centeringPosition;
    private bool isPinching = false;
    private CommandsHistoryManager history;
    private GridSnap gridSnap;
    public bool snappingEnabled = true;

    private void Awake()
    {
        instance = this;
        levelLoader.OnLevelLoaded += LevelLoader_OnLevelLoaded;
    }

    void Start()
    {
        EventSystem.current.pixelDragThreshold = 2;
        MoveMultiplier = DEFAULT_MOVEMENT_MULTIPLIER;
    }

    void LevelLoader_OnLevelLoaded(Level loadedLevel)
    {
        // Each loaded level gets a fresh undo history and a grid anchored at the level's position.
        history = new CommandsHistoryManager(UNDO_SIZE, placeablesPanel, loadedLevel);
        gridSnap = new GridSnap(GRID_SIZE, loadedLevel.transform.position);
    }

    protected float GetCurrentSelectionRadius()
    {
        return Camera.main.orthographicSize * SCREEN_SELECTION_VERTICAL_PORTION;
    }

    private void PlaySelectedAnimation(Placeable placeable)
    {
        if (placeable)
        {
            Animator animator = placeable.gameObject.GetComponentInChildren<Animator>();
            if (animator)
                animator.SetTrigger("Select");
        }
    }

    bool UIButtonDown()
    {
        selectedPreview = null;
        PointerEventData cursor = new PointerEventData(EventSystem.current) { pointerId = -1, };
        cursor.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(cursor, results);
        foreach (RaycastResult result in results)
        {
            if (result.gameObject.tag == "PreviewOfPlaceable")
            {
                selectedPreview = result.gameObject.GetComponent<Image>();
                if (selectedPreview == null)
                    Debug.LogError("Object tagged PreviewOfPlaceable does not have an image component.");
                else
                {
                    history.MouseDown(placeablesPanel.Image2Placeable(selectedPreview));
                    break;
                }
            }
        }
        // True whenever any UI element was hit, even a non-preview one, so a press on other UI
        // never selects in the game area.
        if (results.Count > 0)
            return true;
        return false;
    }
    void GameAreaButtonDown()
    {
        selectedPlaceable = null;
        // While gameController reports IsInFlight, presses select nothing and history.MouseDown is
        // not called.
        if (gameController.IsInFlight)
            return;
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Circle cast on the selectable-area layer only; among hits, the one whose collider
        // transform is closest to the touch and whose parent holds an active Placeable wins.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(position, GetCurrentSelectionRadius(), Vector3.forward, 20, 1 << SELECTABLE_AREA_LAYER_NUMBER);
        float minSqrDist = float.PositiveInfinity;
        foreach (RaycastHit2D hit in hits)
        {
            if (!hit.collider.usedByEffector) //I reject using the effector
            {
                float sqrDist = (hit.collider.transform.position - position).sqrMagnitude;
                if (sqrDist < minSqrDist)
                {
                    Placeable p = hit.collider.transform.parent.gameObject.GetComponent<Placeable>();
                    if (p && p.IsActive)
                    {
                        selectedPlaceable = p;
                        // The grid restarts at the picked placeable's position, so snapped drags
                        // begin from where it sits.
                        gridSnap.SetInitialPosition(selectedPlaceable.GetPosition());
                        minSqrDist = sqrDist;
                    }
                }
            }
        }
        // Reported even when nothing was picked; a null placeable makes the later MouseUp record
        // nothing.
        history.MouseDown(selectedPlaceable);
        PlaySelectedAnimation(selectedPlaceable);
    }

    private void UIButtonHold()
    {
        if (selectedPlaceable != null && selectedPreview == null) //if selectedPreview != null, user has probably clicked a preview
        {
            bool overPlaceablesPanel = false;
            //If the panel that holds the placeables is being dragged (scrolling) by the fingers, we have to check if the user over it
            // So we have to make a raycast again
            PointerEventData cursor = new PointerEventData(EventSystem.current) { pointerId = -1, };
            cursor.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(cursor, results);
            foreach (RaycastResult result in results)
            {
                if (result.gameObject.name == "PlaceablesPanel")
                {
                    overPlaceablesPanel = true;
                }
            }
            // In fine movement the placeable moves slower than the finger, so the finger can be
            // over the panel while the placeable is still far off; it only returns when the finger
            // is near it.
            if (overPlaceablesPanel && FineMovementOn())
            {
                //we have to check if the placeable has been brought back to panel
                Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 placeablePosition = selectedPlaceable.transform.position;
                float sqrDist = (touchPosition - placeablePosition).sqrMagnitude;
                overPlaceablesPanel = sqrDist < MAX_SQR_DIST_TO_UNSPAWN;
            }
            if (overPlaceablesPanel)
            {
                // Returning hides the placeable and rebuilds all previews from the level; the hold
                // then continues on the preview found for it, so dragging back out can respawn it.
                selectedPlaceable.SetPositionAndVisibility(Vector2.zero, false);
                //Clear and regenerate
                placeablesPanel.Clear();
                placeablesPanel.GeneratePreviews(levelLoader.CurrentLevel);
                selectedPreview = placeablesPanel.Placeable2Image(selectedPlaceable);
                selectedPlaceable = null;
            }
        }
    }

    private void GameAreaButtonHold()
    {
        if (gameController.IsInFlight)
            return;
        if (selectedPlaceable != null && selectedPreview == null) //if selectedPreview != null, user has probably clicked a preview
        {
            Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            Vector3 diff = touchPosition - mouseDownWorldPosition;
            // The finger's world movement since the last sample is scaled; e.g. a 1-unit move with
            // fine movement on moves the placeable 0.35 units.
            diff *= MoveMultiplier;
            // With snapping, the grid accumulates the unsnapped position and returns the nearest
            // cell, so small moves add up until they cross a cell boundary.
            if (snappingEnabled)
                selectedPlaceable.SetPositionAndVisibility(gridSnap.TranslatePosition(diff), true);
            else
                selectedPlaceable.SetPositionAndVisibility(selectedPlaceable.GetPosition() + new Vector2(diff.x, diff.y), true);
            mouseDownWorldPosition = touchPosition;
            CameraController.Instance.UserDraggedAtCoordinates(touchPosition);
        }
        else if (selectedPreview != null && selectedPlaceable == null)//user has pressed on a preview
        {
            //Check that the mouse is actually over the game area and not on the top or bottom panels
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width)
                return;
            Placeable p = placeablesPanel.Image2Placeable(selectedPreview);
            Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The placeable appears under the finger, its preview is destroyed, and the grid and
            // last sample restart there, so the next frame continues as an ordinary drag.
            p.SetPositionAndVisibility(touchPosition, true);
            placeablesPanel.TryDestroy(selectedPreview);
            selectedPreview = null;
            selectedPlaceable = p;
            gridSnap.SetInitialPosition(selectedPlaceable.GetPosition());
            mouseDownWorldPosition = touchPosition;
        }
        else if (selectedPlaceable == null && selectedPreview == null)
        {
            Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Pans the camera by the press point minus the current touch world position.
            CameraController.Instance.WorldTranslation(mouseDownWorldPosition - touchPosition);
        }
    }

    float GetDistanceBetweenFingers()
    {
        // Update only calls this with two or more touches, via PinchToZoom.
        if (Input.touchCount < 2)
        {
            Debug.LogError("There are less than two touch points available. Cannot calculate distance.");
            return 0;
        }
        return (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
    }

    void PinchToZoom()
    {
        // The first pinch frame only records the finger distance and screen midpoint; later frames
        // zoom by the change around that fixed midpoint, e.g. 200 to 230 pixels apart passes 30.
        if (!isPinching)
        {
            previousInterfingerDistance = GetDistanceBetweenFingers();
            centeringPosition = (Input.GetTouch(0).position + Input.GetTouch(1).position) / 2;
            isPinching = true;
        }
        else
        {
            float interfingerDistance = GetDistanceBetweenFingers();
            CameraController.Instance.PinchZoom(interfingerDistance - previousInterfingerDistance, centeringPosition);
            previousInterfingerDistance = interfingerDistance;
        }
    }
    void ResetTouchVariables()
    {
        selectedPreview = null;
        selectedPlaceable = null;
        isPinching = false;
    }
    void Update()
    {
        // Two or more touches always pinch, and isPinching stays set until the remaining finger
        // lifts, so a finger left after a pinch neither drags nor starts a selection.
        if (Input.touchCount >= 2)
        {
            PinchToZoom();
            return;
        }
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began && !isPinching)
            {
                // Touch starts are timed in real time; a second one within 0.215 s toggles fine
                // movement before the press is handled.
                if (Time.realtimeSinceStartup - previousMouseDownTime < DOUBLE_CLICK_TIME)
                    ToggleFineMovement();
                previousMouseDownTime = Time.realtimeSinceStartup;
                mouseDownWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (!UIButtonDown())
                    GameAreaButtonDown();
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // Selections are cleared before history.MouseUp, which works from its own snapshot
                // taken at the press.
                ResetTouchVariables();
                //Undo manager
                history.MouseUp();
            }
            else if (!isPinching)
            {
                // Holds over UI can return a placeable to the panel; holds elsewhere drag, spawn
                // from a preview or pan.
                if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                {
                    UIButtonHold();
                }
                else
                {
                    GameAreaButtonHold();
                }
            }
        }
        else
        {
            isPinching = false;
        }
    }

    public void UndoLastStep()
    {
        history.Undo();
    }

    public void SetMovementMultiplier(float multiplierValue)
    {
        if (multiplierValue > 0)
            MoveMultiplier = multiplierValue;
    }

    public void ToggleFineMovement()
    {
        bool fineMovementEnabled;
        // Any non-default multiplier counts as on, so a value set through SetMovementMultiplier
        // switches back to the default, though FineMovementOn reports it as off.
        if (MoveMultiplier != DEFAULT_MOVEMENT_MULTIPLIER)
        {
            MoveMultiplier = DEFAULT_MOVEMENT_MULTIPLIER;
            if (fineMovementAnimation)
                fineMovementAnimation.SetBool("Shown", false);
            fineMovementEnabled = false;
        }
        else
        {
            MoveMultiplier = FINE_MOVEMENT_MULTIPLIER;
            if (fineMovementAnimation)
                fineMovementAnimation.SetBool("Shown", true);
            fineMovementEnabled = true;
            if (MusicManager.Instance)
                MusicManager.Instance.PlaySoundEffect(fineMovementSound);
        }
        if (OnFineMovementToggled != null)
            OnFineMovementToggled(fineMovementEnabled);
    }

    public bool FineMovementOn()
    {
        return MoveMultiplier == FINE_MOVEMENT_MULTIPLIER;
    }

    public void SetGridSnapEnabled(bool enabled)
    {
        snappingEnabled = enabled;
    }
}
