// Stand-in for the Unity render pipeline core (UnityEngine.Rendering.Volume, VolumeProfile, VolumeComponent): profiles hold effect components with an active flag; nothing renders.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>The component of exactly type T, if the profile has one.</summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components)
                if (c != null && c.GetType() == typeof(T)) { component = (T)c; return true; }
            component = null;
            return false;
        }

        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (TryGet<T>(out _)) throw new InvalidOperationException("Component already exists in the volume");
            var c = (T)Activator.CreateInstance(typeof(T));
            c.name = typeof(T).Name;
            components.Add(c);
            return c;
        }
    }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        [NonSerialized] private VolumeProfile m_InternalProfile;

        /// <summary>Never null: this volume's own profile, first filled with the shared profile's components (shared, not copied).</summary>
        public VolumeProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = new VolumeProfile { name = "Profile" };
                    if (sharedProfile != null) m_InternalProfile.components.AddRange(sharedProfile.components);
                }
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }
    }
}
