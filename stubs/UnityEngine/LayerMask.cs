// Stand-in for UnityEngine.LayerMask (Unity engine): layer names to indices. Only Unity's
// built-in layers have names; the project's own layers are not known here.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The layer's index, or -1 for a name that no layer has.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
        }
    }
}
