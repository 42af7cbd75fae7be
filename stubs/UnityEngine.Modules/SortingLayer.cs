// Stand-in for the Unity engine (UnityEngine.SortingLayer): the project's fixed sorting-layer table (name <-> id, back to front).
using System;

namespace UnityEngine
{
    public struct SortingLayer
    {
        // Back to front. The ids are the table indices; Default is 0 as in Unity.
        private static readonly string[] s_Names = { "Default", "Back", "Insect Back", "Middle", "Insect Middle", "Front", "Insect Front", "Insect", "UI" };

        /// <summary>0 (Default) for an unknown name, as Unity returns.</summary>
        public static int NameToID(string name) => Math.Max(0, Array.IndexOf(s_Names, name));
        public static string IDToName(int id) => IsValid(id) ? s_Names[id] : "<unknown layer>";
        public static bool IsValid(int id) => id >= 0 && id < s_Names.Length;
        public static int GetLayerValueFromID(int id) => IsValid(id) ? id : 0;
    }
}
