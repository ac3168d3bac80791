// Stand-in for the engine's input: keys, touches, and the mouse the engine simulates from the first finger.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three of Unity's key codes, with the same numbers as in Unity.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        S = 115
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        /// <summary>
        /// Only three of Unity's Touch properties; deltaPosition, tapCount and the rest are absent.
        /// </summary>
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        // A finger as the host moves it between frames.
        private sealed class Finger
        {
            public int id;
            public Vector2 position;
            public bool began;
            public bool moved;
            public bool up;
            public bool gone;
        }

        private static readonly List<Finger> fingers = new List<Finger>();
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();
        private static Vector3 mouse;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static Vector3 mousePosition => mouse;

        /// <summary>
        /// Only button 0 is simulated, from the first touch; other buttons always read false, as no
        /// real mouse exists here.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touches.Count > 0 && touches[0].phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Ended;
        }

        internal static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        internal static void TouchDown(int fingerId, Vector2 position)
        {
            fingers.RemoveAll(f => f.id == fingerId);
            fingers.Add(new Finger { id = fingerId, position = position, began = true });
        }

        internal static void TouchMove(int fingerId, Vector2 position)
        {
            Finger f = fingers.Find(x => x.id == fingerId && !x.gone);
            if (f != null && f.position != position)
            {
                f.position = position;
                f.moved = true;
            }
        }

        internal static void TouchUp(int fingerId)
        {
            Finger f = fingers.Find(x => x.id == fingerId && !x.gone);
            if (f != null)
            {
                f.up = true;
            }
        }

        // What this frame reads: keys pressed since the last frame, each finger's phase; a finger that ended
        // in the last frame is gone.
        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            fingers.RemoveAll(f => f.gone);
            touches.Clear();
            foreach (Finger f in fingers)
            {
                TouchPhase phase;
                if (f.began)
                {
                    phase = TouchPhase.Began;
                }
                else if (f.up)
                {
                    phase = TouchPhase.Ended;
                    f.gone = true;
                }
                else
                {
                    phase = f.moved ? TouchPhase.Moved : TouchPhase.Stationary;
                }
                f.began = false;
                f.moved = false;
                touches.Add(new Touch { fingerId = f.id, position = f.position, phase = phase });
            }
            if (touches.Count > 0)
            {
                mouse = touches[0].position;
            }
        }

        internal static void Reset()
        {
            fingers.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            touches.Clear();
            mouse = Vector3.zero;
        }
    }
}
