/*
 * Tests whether a transform's position lies inside any 2D collider on the given layers, optionally
 * counting trigger colliders.
 */
using UnityEngine;

namespace Calletix
{
    public static class PointCollisonChecker
    {
        public static bool IsPointInside2D(
            Transform pointTransform, 
            LayerMask layerMask, 
            bool includeTrigger
        )
        {
            ContactFilter2D cf = new ContactFilter2D();
            cf.SetLayerMask(layerMask);
            cf.useTriggers = includeTrigger;

            Collider2D[] results = new Collider2D[1];
            // A 0.01-radius circle stands in for a point test. The one-slot buffer caps the count
            // at 1, which is enough for a yes/no answer.
            int count = Physics2D.OverlapCircle(
                pointTransform.position,
                0.01f,
                cf,
                results
            );
            return count > 0;
        }
    }
}
