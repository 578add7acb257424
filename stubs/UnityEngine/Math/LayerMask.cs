// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit set of layers (bit n is layer n)
// plus lookups of layers by name in a settable table of 32 layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        /// <summary>
        /// Name of each of the 32 layers, by index; empty means unused. Starts with the engine's
        /// built-in layers; the scene builder may fill in the rest.
        /// </summary>
        public static string[] layerNames = new string[]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
        };

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask result = new LayerMask();
            result.mask = intVal;
            return result;
        }

        /// <summary>Index of the named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName) || layerNames == null)
            {
                return -1;
            }
            int count = Math.Min(layerNames.Length, 32);
            for (int i = 0; i < count; i++)
            {
                if (layerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Mask with the bit of each named layer set; unknown names are skipped.</summary>
        public static int GetMask(params string[] names)
        {
            if (names == null)
            {
                throw new ArgumentNullException(nameof(names));
            }
            int result = 0;
            foreach (string name in names)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
