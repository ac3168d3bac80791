// Stand-in for the engine's player loop: the scene's objects, messages, frames, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCore
    {
        internal const float FixedStep = 0.02f;
        /// <summary>
        /// Every frame lasts exactly 1/60 s of unscaled time here, while Unity measures each
        /// frame's real length.
        /// </summary>
        private const float FrameSeconds = 1f / 60f;

        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static long nextOrder;
        private static double time;
        private static double fixedTime;
        private static double realtime;
        internal static int deferAwake;
        internal static int assetDepth;
        internal static string activeScene = "";
        internal static string pendingScene;

        internal static void Register(GameObject go)
        {
            go.order = nextOrder++;
            if (assetDepth > 0)
            {
                go.isAsset = true;
            }
            else
            {
                sceneObjects.Add(go);
            }
        }

        // For reading only: nothing may be created or destroyed while it is walked.
        internal static IReadOnlyList<GameObject> SceneList => sceneObjects;

        internal static List<GameObject> LiveSceneObjects()
        {
            List<GameObject> live = new List<GameObject>(sceneObjects.Count);
            foreach (GameObject go in sceneObjects)
            {
                if (!go.destroyed)
                {
                    live.Add(go);
                }
            }
            return live;
        }

        // ---- Messages ----

        // The message method by name on the class or its bases, any visibility, with argCount parameters.
        internal static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            (Type, string, int) key = (type, message, argCount);
            if (messageCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }

        // Calls the message if the behaviour has it; an exception is logged, as the engine does, and play goes on.
        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>
        /// A message that no behaviour has is dropped silently here, while Unity's SendMessage by
        /// default logs an error that it has no receiver.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object arg)
        {
            if (!Object.Alive(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Object.Alive(mb) || !mb.enabled)
                {
                    continue;
                }
                MethodInfo withArg = FindMessage(mb.GetType(), message, 1);
                if (withArg != null && (arg == null || withArg.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                {
                    Invoke(withArg, mb, new[] { arg });
                    continue;
                }
                MethodInfo plain = FindMessage(mb.GetType(), message, 0);
                if (plain != null)
                {
                    Invoke(plain, mb, null);
                }
            }
        }

        // ---- Awake, activation ----

        private static void Awake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                Call(mb, "Awake");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.owner.isAsset && deferAwake == 0 && c.owner.activeInHierarchy)
            {
                Awake(c);
            }
        }

        // Wakes the components of the active objects of the tree that have not woken yet, parents first.
        internal static void ActivateTree(GameObject go)
        {
            if (deferAwake > 0 || go.isAsset || !Object.Alive(go) || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken && Object.Alive(c) && go.activeInHierarchy)
                {
                    Awake(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.owner);
            }
        }

        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            // No OnEnable or OnDisable is sent here on activation or deactivation, unlike Unity,
            // which sends them to each enabled behaviour of the objects whose state changes.
            if (!wasActive && now)
            {
                ActivateTree(go);
            }
            else if (wasActive && !now)
            {
                // As the engine does by default, a deactivated Animator's parameters go back to their defaults.
                foreach (Animator animator in go.GetComponentsInChildren<Animator>(true))
                {
                    animator.ResetParameters();
                }
                foreach (Coroutine co in coroutines)
                {
                    if (!co.done && (!Object.Alive(co.owner) || !co.owner.owner.activeInHierarchy))
                    {
                        co.done = true;
                    }
                }
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner)
                {
                    co.done = true;
                }
            }
        }

        // Runs the routine to its next wait: null waits a frame, WaitForSeconds scaled time, a Coroutine its end;
        // a yielded IEnumerator (WaitUntil too) runs nested, at once.
        private static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frame;
            co.resumeAt = double.NegativeInfinity;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    ResumeWaiting(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done)
                    {
                        continue;
                    }
                    co.waitingFor = other;
                    return;
                }
                if (yielded is WaitForSeconds wait)
                {
                    co.resumeAt = time + wait.seconds;
                }
                // Any other yielded value, WaitForFixedUpdate and WaitForEndOfFrame included,
                // waits one frame and resumes after the next Update, while Unity resumes those
                // after a fixed step or at the frame's end.
                return;
            }
        }

        // A routine waiting on one that has just ended goes on at once.
        private static void ResumeWaiting(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.waitingFor == finished && !co.done)
                {
                    co.waitingFor = null;
                    if (Object.Alive(co.owner) && co.owner.owner.activeInHierarchy)
                    {
                        Step(co);
                    }
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Object.Alive(co.owner) || !co.owner.owner.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.steppedFrame == Time.frame)
                {
                    continue;
                }
                if (co.waitingFor != null)
                {
                    if (!co.waitingFor.done)
                    {
                        continue;
                    }
                    co.waitingFor = null;
                }
                if (time < co.resumeAt - 1e-6)
                {
                    continue;
                }
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        private static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                pendingDestroys.RemoveAll(p =>
                {
                    if (p.Value <= time + 1e-6)
                    {
                        due.Add(p.Key);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    if (Object.Alive(obj))
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component c)
            {
                // Only OnDestroy is sent here, while Unity first sends OnDisable to a behaviour
                // that is enabled on an active object.
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                c.owner.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour stopped)
                {
                    StopCoroutines(stopped);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDestroy to each woken behaviour of the tree (parents first), then the tree leaves the scene.
        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                // As with single components, no OnDisable comes before OnDestroy here, unlike
                // Unity.
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
            }
            Transform t = go.transform;
            t.parentTransform?.children.Remove(t);
            t.parentTransform = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            sceneObjects.RemoveAll(g => g.destroyed);
            foreach (Coroutine co in coroutines)
            {
                if (!Object.Alive(co.owner))
                {
                    co.done = true;
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.owner, tree);
            }
        }

        // ---- Scenes ----

        // Destroys the scene objects not kept by DontDestroyOnLoad, builds the scene, then wakes its objects.
        internal static void LoadSceneNow(string name)
        {
            pendingScene = null;
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null && !go.keptOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
            activeScene = name;
            long first = nextOrder;
            deferAwake++;
            try
            {
                build();
            }
            finally
            {
                deferAwake--;
            }
            List<GameObject> built = sceneObjects.FindAll(go => go.order >= first);
            foreach (GameObject go in built)
            {
                foreach (Component c in go.components)
                {
                    Serialization.FillNulls(c);
                }
            }
            foreach (GameObject go in built)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken && Object.Alive(c) && go.activeInHierarchy)
                    {
                        Awake(c);
                    }
                }
            }
        }

        // ---- Assets ----

        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            long first = nextOrder;
            assetDepth++;
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                assetDepth--;
            }
            if (root != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(root, tree);
                foreach (GameObject go in tree)
                {
                    foreach (Component c in go.components)
                    {
                        Serialization.FillNulls(c);
                    }
                }
            }
            return root;
        }

        // ---- Frames ----

        private static bool Ready(MonoBehaviour mb)
        {
            return Object.Alive(mb) && mb.awoken && mb.enabled && mb.owner.activeInHierarchy;
        }

        // Start once, before the first update, while active and enabled; an IEnumerator Start runs as a coroutine.
        private static void TryStart(MonoBehaviour mb)
        {
            if (mb.started || !Ready(mb))
            {
                return;
            }
            mb.started = true;
            if (Call(mb, "Start") is IEnumerator routine)
            {
                mb.StartCoroutine(routine);
            }
        }

        // Start comes first for a behaviour not started yet, before its first FixedUpdate or Update; LateUpdate
        // waits for it.
        private static void SendToAll(string message, bool startFirst)
        {
            foreach (MonoBehaviour mb in EngineHost.ActiveComponents<MonoBehaviour>())
            {
                if (FindMessage(mb.GetType(), message, 0) == null)
                {
                    continue;
                }
                if (startFirst)
                {
                    TryStart(mb);
                }
                if (mb.started && Ready(mb))
                {
                    Call(mb, message);
                }
            }
        }

        // One frame: Starts, fixed steps with physics, Update, coroutines, LateUpdate, destroys, scene load.
        internal static void RunFrame()
        {
            Time.frame++;
            realtime += FrameSeconds;
            Time.realtime = (float)realtime;
            Time.unscaledDelta = FrameSeconds;
            float delta = FrameSeconds * Time.scale;
            time += delta;
            Time.timeNow = (float)time;
            Time.deltaNow = delta;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in EngineHost.ActiveComponents<MonoBehaviour>())
            {
                TryStart(mb);
            }

            while (fixedTime + FixedStep <= time + 1e-6)
            {
                fixedTime += FixedStep;
                Time.timeNow = (float)fixedTime;
                Time.deltaNow = FixedStep;
                SendToAll("FixedUpdate", true);
                Physics2D.Simulate(FixedStep);
            }
            Time.timeNow = (float)time;
            Time.deltaNow = delta;

            SendToAll("Update", true);
            RunCoroutines();
            SendToAll("LateUpdate", false);
            ProcessDestroys();
            if (pendingScene != null)
            {
                LoadSceneNow(pendingScene);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform == null)
                {
                    DestroyGameObject(go);
                }
            }
            sceneObjects.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            sceneBuilders.Clear();
            time = 0;
            fixedTime = 0;
            realtime = 0;
            deferAwake = 0;
            assetDepth = 0;
            activeScene = "";
            pendingScene = null;
            Time.Reset();
        }
    }
}
