// Stand-in for the Unity engine (UnityEngine.Scripting, .Serialization, .Assertions, .U2D): one real type each; the game names only Preserve and the namespaces.
using System;

namespace UnityEngine.Scripting
{
    /// <summary>Keeps code from being stripped in Unity builds; nothing to do here.</summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor |
                    AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A sprite atlas asset; this stand-in holds no sprites.</summary>
    public class SpriteAtlas : Object
    {
    }
}
