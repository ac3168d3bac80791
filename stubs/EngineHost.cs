// This is the engine's part, the calls the engine keeps to itself: the host drives frames, input, scenes and assets.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> uiUnderPointer = new List<GameObject>();

        // Other stub files with static state register here.
        internal static event Action OnReset;

        // A fresh engine: every object destroyed, no scenes, assets, time or input.
        public static void Reset()
        {
            EngineCore.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Forget();
            uiUnderPointer.Clear();
            Application.quitRequested = false;
            Application.targetFrameRate = -1;
            Screen.fullScreen = false;
            OnReset?.Invoke();
        }

        // Application.persistentDataPath and dataPath (the folder is created).
        public static void SetDataPath(string dir)
        {
            string full = Path.GetFullPath(dir);
            Directory.CreateDirectory(full);
            Application.dataFolder = full;
            PlayerPrefs.Forget();
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.screenWidth = width;
            Screen.screenHeight = height;
        }

        public static void RegisterScene(string name, Action build)
        {
            EngineCore.sceneBuilders[name] = build;
        }

        // SceneManager.LoadScene, completed at once.
        public static void LoadScene(string name)
        {
            EngineCore.LoadSceneNow(name);
        }

        // Every GameObject created inside build is an asset (a prefab): no messages, not seen by Find*,
        // kept across loads. Returns the root.
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            return EngineCore.BuildAsset(build);
        }

        // What Resources.Load(path) serves.
        public static void RegisterAsset(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        // One frame: 1/60 s of real time.
        public static void RunFrame()
        {
            EngineCore.RunFrame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineCore.RunFrame();
            }
        }

        public static void RunSeconds(float realSeconds)
        {
            RunFrames((int)Math.Round(realSeconds * 60.0));
        }

        // GetKeyDown is true during the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        // Phase Began in the next frame.
        public static void TouchDown(int fingerId, Vector2 screenPos)
        {
            Input.TouchDown(fingerId, screenPos);
        }

        // Moved in the next frame (Stationary when it did not move).
        public static void TouchMove(int fingerId, Vector2 screenPos)
        {
            Input.TouchMove(fingerId, screenPos);
        }

        // Ended in the next frame, then the finger is gone.
        public static void TouchUp(int fingerId)
        {
            Input.TouchUp(fingerId);
        }

        // What EventSystem.RaycastAll / IsPointerOverGameObject answer; empty = the game area.
        public static void SetUIUnderPointer(params GameObject[] topmostFirst)
        {
            uiUnderPointer.Clear();
            uiUnderPointer.AddRange(topmostFirst ?? new GameObject[0]);
        }

        public static IReadOnlyList<GameObject> UIUnderPointer => uiUnderPointer;

        // A tap on the button: when it is active in the hierarchy, enabled and interactable, onClick is invoked.
        // An exception in a listener is logged and play goes on, as in the engine.
        public static void Click(Button button)
        {
            if (Object.Alive(button) && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
            {
                Guarded(() => button.onClick.Invoke());
            }
        }

        // The player enters text into the field and ends the edit.
        public static void Type(InputField field, string text)
        {
            field.text = text;
            Guarded(() => field.onEndEdit.Invoke(text));
        }

        private static void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Every live scene object, active or not, in creation order.
        public static IEnumerable<GameObject> SceneObjects()
        {
            return EngineCore.LiveSceneObjects();
        }

        // Set by Application.Quit.
        public static bool QuitRequested => Application.quitRequested;

        // Calls the message on each enabled MonoBehaviour of go, found by name on the class or its bases,
        // any visibility, with the argument or without.
        internal static void SendMessage(GameObject go, string message, object arg)
        {
            EngineCore.SendMessage(go, message, arg);
        }

        // The components of T on active scene objects.
        internal static IEnumerable<T> ActiveComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineCore.SceneList)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }
    }
}
