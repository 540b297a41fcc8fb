// Stand-in for UnityEngine.Resources (Unity engine): there is no Resources folder, so Load gives a
// blank asset of the asked type named after the file of the path; UnloadAsset frees nothing.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(GameObject)) return (T)(Object)Engine.CreateAsset(name);
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
