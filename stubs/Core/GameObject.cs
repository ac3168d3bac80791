// Stand-in for the engine's GameObject: a named, tagged, activatable holder of components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isAsset;
        internal bool keptOnLoad;
        internal long order;
        private bool activeSelfFlag = true;
        private string tagValue = "Untagged";

        /// <summary>
        /// Any number is kept here, while Unity takes only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        // An object with a Transform (a RectTransform if asked for) and the given components.
        public GameObject(string name, params Type[] components)
            : this(name, Array.Exists(components, t => t == typeof(RectTransform)))
        {
            foreach (Type t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        // An object with only its transform (what Instantiate fills).
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            Attach(rectTransform ? new RectTransform() : new Transform());
            EngineCore.Register(this);
        }

        public Transform transform => transformComponent;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag)
                {
                    return false;
                }
                Transform parent = transformComponent.parentTransform;
                return parent == null || parent.owner.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return tagValue; }
            // Any tag name is taken here, while Unity rejects a tag that is not defined in the
            // project.
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// A tag that is not defined just gives false here; Unity also logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => tagValue == tag;

        // Activating may wake the objects below (Awake inside this call); deactivating stops their coroutines.
        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineCore.HierarchyActivityChanged(this, was);
        }

        internal void SetActiveQuietly(bool value)
        {
            activeSelfFlag = value;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform t)
            {
                transformComponent = t;
                components.Insert(0, c);
            }
            else
            {
                components.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Adds first what [RequireComponent] asks for; an active scene object's new component wakes at once.
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transformComponent;
            }
            if (type == typeof(RectTransform))
            {
                return transformComponent as RectTransform ?? RectTransform.Replace(transformComponent);
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialization.FillNulls(c);
            // A new component gets Awake but no OnEnable here; Unity sends OnEnable right after
            // Awake to an enabled behaviour on an active object.
            EngineCore.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Depth first from this object; only active objects unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                CollectInChildren(child.owner, includeInactive, found);
            }
        }

        // This object, then its parents; only active objects unless includeInactive.
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.owner.activeInHierarchy)
                {
                    continue;
                }
                T found = t.owner.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // The active scene objects with the tag.
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineCore.SceneList)
            {
                if (!go.destroyed && go.tagValue == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
