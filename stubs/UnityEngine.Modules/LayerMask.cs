// Stand-in for the Unity engine (UnityEngine.LayerMask): the project's fixed layer table and bit masks.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_Layers = new string[32];

        static LayerMask()
        {
            // These layer names are fixed in code, unlike Unity, which reads them from the
            // project's tag and layer settings.
            string[] named = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Landscape", "Ground", "Underwater", "AirWall" };
            for (var i = 0; i < s_Layers.Length; i++) s_Layers[i] = i < named.Length ? named[i] : "";
        }

        [SerializeField] private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>-1 for a name not in the table.</summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Layers, layerName);

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            var mask = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
