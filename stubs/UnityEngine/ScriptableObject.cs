// Stand-in for the Unity engine (UnityEngine.ScriptableObject): data asset base class.
namespace UnityEngine
{
    /// <summary>
    /// Builds assets by reflection, then sends Awake and OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        protected ScriptableObject() => Cloner.FillDefaults(this, typeof(ScriptableObject));
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.CallMessage(so, "Awake");
            EngineLoop.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
