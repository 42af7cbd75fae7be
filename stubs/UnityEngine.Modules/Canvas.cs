// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup, RenderMode): stored settings only; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Only ScreenSpaceOverlay exists here; Unity's RenderMode also has ScreenSpaceCamera and
    /// WorldSpace.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0 }

    /// <summary>
    /// Unlike Unity, this stub does no drawing, layout or scaling; each property only stores and
    /// returns its value.
    /// </summary>
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Camera m_WorldCamera;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}
