// Stand-in for Unity's event system (UnityEngine.EventSystems.EventSystem, BaseRaycaster, PhysicsRaycaster, Physics2DRaycaster): raycasts a screen point into 2D colliders; no input module.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        /// <summary>The one set, else the first active EventSystem (null when there is none).</summary>
        public static EventSystem current
        {
            get { if (s_Current == null || !s_Current.isActiveAndEnabled) s_Current = FindObjectOfType<EventSystem>(); return s_Current; }
            set => s_Current = value;
        }

        /// <summary>Asks every active and enabled raycaster, then sorts front to back (sorting layer, sorting order, then distance).</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in FindObjectsOfType<BaseRaycaster>())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort((a, b) =>
            {
                if (a.sortingLayer != b.sortingLayer)
                    return SortingLayer.GetLayerValueFromID(b.sortingLayer).CompareTo(SortingLayer.GetLayerValueFromID(a.sortingLayer));
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
                return a.index.CompareTo(b.index);
            });
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;

        public LayerMask eventMask { get => m_EventMask; set => m_EventMask = value; }
        /// <summary>The Camera on this object, else Camera.main.</summary>
        public override Camera eventCamera { get { var c = GetComponent<Camera>(); return c != null ? c : Camera.main; } }

        /// <summary>No 3D physics here: finds nothing.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public class Physics2DRaycaster : PhysicsRaycaster
    {
        /// <summary>The 2D colliders (on layers in eventMask) under the pointer's screen position. Sorting comes from the
        /// nearest SortingGroup above the hit object, else its SpriteRenderer.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null) return;
            Vector2 world = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, cam.nearClipPlane));
            var hits = Physics2D.OverlapPointAll(world, m_EventMask);
            for (var i = 0; i < hits.Length; i++)
            {
                var go = hits[i].gameObject;
                var result = new RaycastResult
                {
                    gameObject = go, index = resultAppendList.Count,
                    distance = go.transform.position.z - cam.transform.position.z,
                };
                var group = go.GetComponentInParent<SortingGroup>();
                var sr = go.GetComponent<SpriteRenderer>();
                if (group != null) { result.sortingLayer = group.sortingLayerID; result.sortingOrder = group.sortingOrder; }
                else if (sr != null) { result.sortingLayer = sr.sortingLayerID; result.sortingOrder = sr.sortingOrder; }
                resultAppendList.Add(result);
            }
        }
    }
}
