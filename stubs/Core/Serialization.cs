// Stand-in for the engine's serializer: which fields a component keeps, and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

// The serializer's own marks ([Serializable], [NonSerialized]) are read through the obsolete flags.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public fields and [SerializeField] fields down the class chain, of a type the serializer keeps.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            return IsSerializableElement(t);
        }

        private static bool IsSerializableElement(Type t)
        {
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsArray || IsList(t))
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            // [Serializable] structs and plain classes of the game or the engine (not the runtime's own collections).
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly
                && !t.IsAbstract && !t.IsGenericTypeDefinition;
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // The serializer leaves no array, list, string or event field null.
        internal static void FillNulls(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) == null)
                {
                    object empty = Empty(f.FieldType);
                    if (empty != null)
                    {
                        f.SetValue(target, empty);
                    }
                }
            }
        }

        private static object Empty(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (IsList(t) || (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                return Activator.CreateInstance(t, true);
            }
            // A null [Serializable] class field stays null here, both in FillNulls and in a clone;
            // Unity's serializer gives such a field a new instance.
            return null;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset with no GameObject is copied member by member here, so its lists,
                // arrays and other reference fields are shared with the original; Unity clones it
                // through serialization, giving the copy its own.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = source.name + "(Clone)";

            Transform t = root.transform;
            Transform from = source.transform;
            if (Object.Alive(parent))
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (t.parentTransform == null || worldSpace)
            {
                Vector3 worldScale = from.lossyScale;
                Vector3 parentScale = t.parentTransform == null ? Vector3.one : t.parentTransform.lossyScale;
                t.localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
                t.rotation = from.rotation;
                t.position = from.position;
            }
            EngineCore.ActivateTree(root);
            return original is GameObject ? root : map[original];
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // New objects and new component instances (so field initialisers run), in the same hierarchy; no messages.
        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveQuietly(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.owner, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        // References into the cloned tree point at the clones; events come out new and empty.
        private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                Type eventType = value?.GetType() ?? type;
                // Unity's Instantiate keeps an event's persistent listeners, the ones serialized
                // with the object, and drops only those added at run time.
                return eventType.IsAbstract ? null : Activator.CreateInstance(eventType, true);
            }
            if (value == null)
            {
                return Empty(type);
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CloneValue(source.GetValue(i), element, map, depth), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CloneValue(item, element, map, depth));
                }
                return copy;
            }
            if (type.IsClass && type != typeof(string))
            {
                if (depth >= 10)
                {
                    return null;
                }
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A [Serializable] struct is copied as a whole here, so an array, list or class inside
            // it is shared by original and clone; Unity's serializer copies those members too.
            return value;
        }
    }
}
