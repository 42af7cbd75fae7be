// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): stores content, scroll position and settings; nothing scrolls on screen.
namespace UnityEngine.UI
{
    public class ScrollRect : EventSystems.UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        /// <summary>(0, 0) is the bottom left, (0, 1) the top left.</summary>
        public Vector2 normalizedPosition { get => m_NormalizedPosition; set => m_NormalizedPosition = value; }
    }
}
