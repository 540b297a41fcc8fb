// Stand-in for UnityEngine.Resources (Unity engine): there is no Resources folder, so Load gives a
// blank asset of the asked type named after the file of the path, the same asset for the same
// path; UnloadAsset frees nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            var key = typeof(T).FullName + ":" + path;
            if (loaded.TryGetValue(key, out asset) && asset) return (T)asset;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(GameObject)) asset = Engine.CreateAsset(name);
            else
            {
                asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
            }
            loaded[key] = asset;
            return (T)asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
