// Stand-in for the engine's Resources: the assets the host registered by path (e.g. "Levels/Tutorial 1").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        // For a component type, that component of the prefab's root.
        public static T Load<T>(string path) where T : Object
        {
            string wanted = Normalize(path);
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                if (pair.Key == wanted && As<T>(pair.Value) is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // Every asset of the type in the folder and the folders below it.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Normalize(path);
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                bool inside = folder.Length == 0 || pair.Key == folder || pair.Key.StartsWith(folder + "/", StringComparison.Ordinal);
                if (inside && As<T>(pair.Value) is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Nothing to free: assets live as long as the host keeps them registered.
        public static void UnloadUnusedAssets()
        {
        }

        private static T As<T>(Object asset) where T : Object
        {
            if (!Object.Alive(asset))
            {
                return null;
            }
            if (typeof(Component).IsAssignableFrom(typeof(T)) && asset is GameObject go)
            {
                return go.GetComponent<T>();
            }
            return asset as T;
        }

        private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        internal static void Register(string path, Object asset)
        {
            string key = Normalize(path);
            assets.RemoveAll(p => p.Key == key);
            assets.Add(new KeyValuePair<string, Object>(key, asset));
        }

        internal static void Reset()
        {
            assets.Clear();
        }
    }
}
