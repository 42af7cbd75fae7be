// Stand-in for the Unity engine (UnityEngine.Material, Shader): named shaders with their property names; materials store property values; nothing renders.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, string[]> s_BuiltIn = new Dictionary<string, string[]>
        {
            ["UI/Default"] = new[] { "_MainTex", "_Color", "_StencilComp", "_Stencil", "_StencilOp", "_StencilWriteMask", "_StencilReadMask", "_ColorMask", "_UseUIAlphaClip", "_ClipRect" },
            ["Sprites/Default"] = new[] { "_MainTex", "_Color", "_RendererColor", "_Flip", "_AlphaTex", "_EnableExternalAlpha", "PixelSnap" },
        };
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private readonly HashSet<string> m_Properties = new HashSet<string>();

        private Shader(string shaderName, IEnumerable<string> properties) { name = shaderName; m_Properties.UnionWith(properties); }

        /// <summary>The shader of that name (one instance per name); built-in UI/Default and Sprites/Default know their properties, others start with none.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || s == null)
                s_Shaders[name] = s = new Shader(name, s_BuiltIn.TryGetValue(name, out var p) ? p : new string[0]);
            return s;
        }

        internal bool Declares(string property) => m_Properties.Contains(property);
    }

    public class Material : Object
    {
        private Shader m_Shader;
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : "Material"; }

        /// <summary>True when the shader declares the property or a value has been set on this material.</summary>
        public bool HasProperty(string name) =>
            name != null && ((m_Shader != null && m_Shader.Declares(name)) || m_Floats.ContainsKey(name));

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
    }
}
