// Stand-in for Micosmo SensorToolkit (Sensor, TriggerSensor2D): detections are the objects whose 2D colliders overlap the sensor's own colliders.
using System.Collections.Generic;
using UnityEngine;

namespace Micosmo.SensorToolkit
{
    public abstract class Sensor : MonoBehaviour
    {
        /// <summary>Layers the sensor detects (all by default).</summary>
        public LayerMask DetectsOnLayers = ~0;

        /// <summary>Distinct GameObjects of enabled colliders overlapping any enabled Collider2D on this sensor's GameObject,
        /// on the detected layers, outside the sensor's own hierarchy. Empty while the sensor is inactive or disabled.</summary>
        public List<GameObject> GetDetections()
        {
            var result = new List<GameObject>();
            if (!isActiveAndEnabled) return result;
            var filter = new ContactFilter2D();
            filter.NoFilter();
            var buffer = new Collider2D[32];
            foreach (var own in GetComponents<Collider2D>())
            {
                if (!own.enabled) continue;
                int n;
                while ((n = own.OverlapCollider(filter, buffer)) == buffer.Length) buffer = new Collider2D[buffer.Length * 2];
                for (var i = 0; i < n; i++)
                {
                    var other = buffer[i];
                    if (other == null || !other.enabled || other.transform.IsChildOf(transform)) continue;
                    var go = other.gameObject;
                    if ((DetectsOnLayers.value & (1 << go.layer)) != 0 && !result.Contains(go)) result.Add(go);
                }
            }
            return result;
        }
    }

    /// <summary>The sensor component scenes carry.</summary>
    public class TriggerSensor2D : Sensor { }
}
