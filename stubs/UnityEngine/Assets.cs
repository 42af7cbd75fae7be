// Stand-in for the Unity engine (UnityEngine.TextAsset, Texture, Texture2D, Sprite): asset handles with names; no pixels.
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D ignores the width and height it is given, which Unity's keeps. Sprite.Create has
    /// no pixelsPerUnit argument and always uses Unity's default of 100.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public sealed class Sprite : Object
    {
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit;

        Sprite() { }

        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;
        // In local units around the pivot, as in Unity.
        public Bounds bounds => new Bounds(
            new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f),
            new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite
        {
            m_Rect = rect,
            m_Pivot = Vector2.Scale(pivot, rect.size),
            m_PixelsPerUnit = 100f,
            name = texture != null ? texture.name : "",
        };
    }
}
