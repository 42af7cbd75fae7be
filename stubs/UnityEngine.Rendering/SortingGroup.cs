// Stand-in for the Unity engine (UnityEngine.Rendering.SortingGroup): stored sorting layer (by the SortingLayer table), order and sortAtRoot.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_SortAtRoot;

        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = SortingLayer.IsValid(value) ? value : 0; }
        /// <summary>An unknown name selects Default, as in Unity.</summary>
        public string sortingLayerName { get => SortingLayer.IDToName(m_SortingLayerID); set => m_SortingLayerID = SortingLayer.NameToID(value); }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool sortAtRoot { get => m_SortAtRoot; set => m_SortAtRoot = value; }
    }
}
