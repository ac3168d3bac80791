// Stand-in for the engine's UnityEngine.EventSystems: the EventSystem, PointerEventData and RaycastResult.
// What is under the finger comes from the host (EngineHost.UIUnderPointer, topmost first).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        [SerializeField] private int m_DragThreshold = 10;

        private ScrollRect pressedScrollRect;
        private Vector2 pressPosition;
        private Vector2 lastPosition;
        private bool dragging;
        private PointerEventData dragData;

        static EventSystem()
        {
            EngineHost.OnReset += () => current = null;
        }

        public static EventSystem current { get; set; }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        // The UI objects under the pointer, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The arguments are ignored: the list comes from the host. Unity instead raycasts at
            // eventData.position.
            raycastResults.Clear();
            foreach (GameObject go in EngineHost.UIUnderPointer)
            {
                if (go != null && go.activeInHierarchy)
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }

        /// <summary>
        /// pointerId is ignored; Unity answers for that pointer's own hover state.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            foreach (GameObject go in EngineHost.UIUnderPointer)
            {
                if (go != null && go.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }

        private void Awake()
        {
            current = this;
        }

        private void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }

        // Drags of the first finger go to the ScrollRect under it once it has moved past the
        // threshold: OnBeginDrag, OnDrag each frame it moves, OnEndDrag when it is lifted.
        private void Update()
        {
            // Only touches are read, never the mouse, and only the first finger. Drags reach only
            // a ScrollRect, whereas Unity's input modules send them to any drag handler.
            if (Input.touchCount == 0)
            {
                EndDrag(lastPosition);
                return;
            }
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                EndDrag(lastPosition);
                List<RaycastResult> results = new List<RaycastResult>();
                RaycastAll(null, results);
                if (results.Count > 0)
                {
                    pressedScrollRect = results[0].gameObject.GetComponentInParent<ScrollRect>();
                }
                pressPosition = touch.position;
                lastPosition = touch.position;
                dragData = new PointerEventData(this) { pointerId = touch.fingerId, position = touch.position };
                return;
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                EndDrag(touch.position);
                return;
            }
            if (pressedScrollRect == null || !pressedScrollRect.isActiveAndEnabled)
            {
                return;
            }
            Vector2 delta = touch.position - lastPosition;
            dragData.delta = delta;
            dragData.position = touch.position;
            lastPosition = touch.position;
            if (!dragging)
            {
                if ((touch.position - pressPosition).sqrMagnitude < (float)m_DragThreshold * m_DragThreshold)
                {
                    return;
                }
                dragging = true;
                pressedScrollRect.OnBeginDrag(dragData);
                pressedScrollRect.OnDrag(dragData);
            }
            else if (delta != Vector2.zero)
            {
                pressedScrollRect.OnDrag(dragData);
            }
        }

        private void EndDrag(Vector2 position)
        {
            if (dragging && pressedScrollRect != null)
            {
                dragData.delta = position - lastPosition;
                dragData.position = position;
                pressedScrollRect.OnEndDrag(dragData);
            }
            dragging = false;
            pressedScrollRect = null;
        }
    }
}
