// Stand-in for the Unity engine (UnityEngine.Time): the EngineLoop's simulated clock; deltaTime is never 0.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineLoop.DeltaTime;
        public static float time => (float)EngineLoop.s_Time;
    }
}
