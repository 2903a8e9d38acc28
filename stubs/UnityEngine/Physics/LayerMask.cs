// Stand-in for the Unity engine: LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The 32 layer names, the engine's built-in ones plus the project's own, which the host sets
    /// with EngineHost.SetLayerName, and the bit masks made of them.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] _names = new string[32];

        static LayerMask()
        {
            ResetNames();
        }

        /// <summary>The number of the layer with this name, or -1 when no layer has it.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(_names, layerName);
        }

        /// <summary>The mask of the named layers; names that are not layers add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var name in layerNames)
            {
                var layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        internal static void SetName(int layer, string name)
        {
            if (layer < 0 || layer >= _names.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(layer), "Layer numbers must be between 0 and 31.");
            }
            _names[layer] = name;
        }

        internal static void ResetNames()
        {
            Array.Clear(_names, 0, _names.Length);
            _names[0] = "Default";
            _names[1] = "TransparentFX";
            _names[2] = "Ignore Raycast";
            _names[4] = "Water";
            _names[5] = "UI";
        }
    }
}
