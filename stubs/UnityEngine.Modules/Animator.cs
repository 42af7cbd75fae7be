// Stand-in for the Unity engine (UnityEngine.Animator): stores parameter values (bools, triggers, floats) by name hash; plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, bool> m_Bools;
        private Dictionary<int, float> m_Floats;
        private Dictionary<int, bool> Bools => m_Bools ?? (m_Bools = new Dictionary<int, bool>());
        private Dictionary<int, float> Floats => m_Floats ?? (m_Floats = new Dictionary<int, float>());

        /// <summary>Deterministic 32-bit FNV-1a hash of the UTF-16 code units.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                var h = (int)2166136261;
                foreach (var c in name ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Bools[id] = value;
        /// <summary>Also reads a trigger's state (set by SetTrigger, cleared by ResetTrigger).</summary>
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Bools.TryGetValue(id, out var v) && v;

        public void SetTrigger(int id) => Bools[id] = true;
        public void ResetTrigger(int id) => Bools[id] = false;

        public void SetFloat(int id, float value) => Floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Floats.TryGetValue(id, out var v) ? v : 0f;

    }
}
