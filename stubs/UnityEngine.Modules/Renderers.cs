// Stand-in for the Unity engine (UnityEngine.Renderer, SpriteRenderer, SpriteMask, SpriteMaskInteraction): stored sprite, color, material and sorting; draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Nothing here draws; the renderers only hold their settings. material returns one stored
    /// Material, made on first read. Unity's Renderer.material instead first makes a per-renderer
    /// copy of the shared material, so changes reach that renderer only.
    /// </summary>
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>Never null: a renderer without one gets Unity's "Sprites-Default" material.</summary>
        public Material material
        {
            get { if (m_Material == null) m_Material = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; return m_Material; }
            set => m_Material = value;
        }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = SortingLayer.IsValid(value) ? value : 0; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        /// <summary>World-space box; a renderer with nothing to draw has a zero-size box at its position.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>The world box around a local-space box (corners through the transform).</summary>
        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 a = local.min, b = local.max;
            var result = new Bounds(transform.TransformPoint(a), Vector3.zero);
            for (var i = 1; i < 8; i++)
                result.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? b.x : a.x, (i & 2) != 0 ? b.y : a.y, (i & 4) != 0 ? b.z : a.z)));
            return result;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public SpriteMaskInteraction maskInteraction { get => m_MaskInteraction; set => m_MaskInteraction = value; }
        /// <summary>The sprite's box (its bounds in units, around its pivot) through the transform.</summary>
        public override Bounds bounds => m_Sprite == null ? base.bounds : WorldBounds(m_Sprite.bounds);
    }

    public class SpriteMask : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private bool m_IsCustomRangeActive;
        [SerializeField] private int m_FrontSortingLayerID;
        [SerializeField] private int m_FrontSortingOrder;
        [SerializeField] private int m_BackSortingLayerID;
        [SerializeField] private int m_BackSortingOrder;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public bool isCustomRangeActive { get => m_IsCustomRangeActive; set => m_IsCustomRangeActive = value; }
        public int frontSortingLayerID { get => m_FrontSortingLayerID; set => m_FrontSortingLayerID = value; }
        public int frontSortingOrder { get => m_FrontSortingOrder; set => m_FrontSortingOrder = value; }
        public int backSortingLayerID { get => m_BackSortingLayerID; set => m_BackSortingLayerID = value; }
        public int backSortingOrder { get => m_BackSortingOrder; set => m_BackSortingOrder = value; }
        public override Bounds bounds => m_Sprite == null ? base.bounds : WorldBounds(m_Sprite.bounds);
    }
}
