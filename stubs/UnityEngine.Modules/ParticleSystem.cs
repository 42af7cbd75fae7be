// Stand-in for the Unity engine (UnityEngine.ParticleSystem): main and velocity-over-lifetime modules write through to stored values; emits nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Nothing here plays, stops, emits or simulates particles, unlike Unity; the module structs
    /// only read and write these stored fields.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] private MinMaxCurve m_VelocityX, m_VelocityY, m_VelocityZ;

        public MainModule main => new MainModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        /// <summary>
        /// Each curve here is only a pair of constants, with no mode or curve data, whereas Unity's
        /// MinMaxCurve can also hold curves and a mode that chooses between them.
        /// </summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant) { m_ConstantMin = 0f; m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) { m_ConstantMin = min; m_ConstantMax = max; }

            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem m_System;
            internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve x { get => m_System.m_VelocityX; set => m_System.m_VelocityX = value; }
            public MinMaxCurve y { get => m_System.m_VelocityY; set => m_System.m_VelocityY = value; }
            public MinMaxCurve z { get => m_System.m_VelocityZ; set => m_System.m_VelocityZ = value; }
        }
    }
}
