// Stand-in for Simple Waypoint System (SWS.PathManager): a path whose waypoints are its child transforms, or the ones given to Create.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;

        private void Awake()
        {
            if (waypoints == null || waypoints.Length == 0) FromChildren();
        }

        void FromChildren()
        {
            waypoints = new Transform[transform.childCount];
            for (int i = 0; i < waypoints.Length; i++) waypoints[i] = transform.GetChild(i);
        }

        /// <summary>Makes the given transforms this path's waypoints, in order; makeChildren moves them under this object.</summary>
        public void Create(Transform[] waypoints, bool makeChildren)
        {
            this.waypoints = (Transform[])waypoints.Clone();
            if (makeChildren)
                foreach (var w in this.waypoints) w.SetParent(transform);
        }

        public int GetWaypointCount()
        {
            if (waypoints == null || waypoints.Length == 0) FromChildren();
            return waypoints.Length;
        }

        // World positions of the waypoints, skipping destroyed ones.
        internal Vector3[] Points()
        {
            GetWaypointCount();
            var list = new System.Collections.Generic.List<Vector3>();
            foreach (var w in waypoints) if (w != null) list.Add(w.position);
            return list.ToArray();
        }
    }
}
