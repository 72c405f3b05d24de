// Stand-in for Unity's LayerMask: a 32-bit layer mask and name lookups over a layer table
// that the host fills (Unity's built-in layers are pre-filled). No editor layer settings.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        // Layer names by index; the host sets the project's layers.
        internal static readonly string[] layerNames = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null,
        };

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        public static string LayerToName(int layer) =>
            layer >= 0 && layer < 32 && layerNames[layer] != null ? layerNames[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
