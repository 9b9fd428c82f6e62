// Unity engine stand-in: LayerMask (working replacement, real layer table).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        private static readonly object LayerLock = new object();
        private static readonly string[] LayerNames = CreateBuiltinLayers();

        private int m_Mask;

        /// <summary>
        /// Only Unity's built-in layers get names here. Layers a Unity project defines stay empty,
        /// so NameToLayer gives -1 for them and GetMask skips them until SetLayerName names them.
        /// </summary>
        private static string[] CreateBuiltinLayers()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = string.Empty;
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// Unity's LayerMask has no such method. This stub's name table changes only through it.
        /// </summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32)
            {
                throw new ArgumentOutOfRangeException(nameof(layer), layer, "Layer index must be between 0 and 31.");
            }
            lock (LayerLock)
            {
                LayerNames[layer] = name ?? string.Empty;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32)
            {
                return string.Empty;
            }
            lock (LayerLock)
            {
                return LayerNames[layer];
            }
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (LayerLock)
            {
                for (int i = 0; i < LayerNames.Length; i++)
                {
                    if (string.Equals(LayerNames[i], layerName, StringComparison.Ordinal))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
