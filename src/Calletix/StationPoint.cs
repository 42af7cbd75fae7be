/*
 * A perch point is available when its direction from centerPoint falls inside an angle range and
 * the point is not inside any Ground or Water 2D collider, triggers included. Occupancy is a
 * separate flag set by Occupy and Release. IsAvailable never reads it, so callers have to check
 * IsOccupied themselves.
 */
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 停靠点
    /// </summary>
    public class StationPoint : MonoBehaviour
    {
        [SerializeField]
        private Transform centerPoint;
        
        /// <summary>
        /// Degrees, measured counterclockwise from world +X, in the range -180 to 180. A point
        /// directly above the center gives 90, inside the default 60 to 120. A point to its right
        /// gives 0 and is rejected.
        /// </summary>
        [SerializeField]
        private float minAngle = 60;
        
        [SerializeField]
        private float maxAngle = 120;
        
        // 是否已占用
        [SerializeField]
        private bool isOccupied;

        /// <summary>
        /// 是否可用
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            // Without a center, no angle can be measured, so the point is treated as unavailable.
            if (centerPoint == null)
            {
                return false;
            }
            
            // 角度范围检测
            float angle = Vector2.SignedAngle(
                Vector2.right, 
                (Vector2)(transform.position - centerPoint.position)
            );
            // The range cannot wrap past ±180, so it cannot cover directions on both sides of
            // world -X.
            if (angle < minAngle || angle > maxAngle)
            {
                return false;
            }
            
            // 碰撞检测
            if (PointCollisonChecker.IsPointInside2D(
                transform,
                LayerMask.GetMask("Ground"),
                true
                ))
            {
                // Only the position is tested, with a 0.01-radius circle.
                return false;
            }
            
            // Water is a second, separate layer check on the same point.
            if (PointCollisonChecker.IsPointInside2D(
                    transform,
                    LayerMask.GetMask("Water"),
                    true
                ))
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// 设置为占用状态
        /// </summary>
        public void Occupy()
        {
            // No check is made, so occupying an already occupied point changes nothing.
            isOccupied = true;
        }
        
        /// <summary>
        /// 设置为空闲状态
        /// </summary>
        public void Release()
        {
            // Releasing a free point is also harmless.
            isOccupied = false;
        }
        
        /// <summary>
        /// 是否已占用
        /// </summary>
        /// <returns></returns>
        public bool IsOccupied()
        {
            return isOccupied;
        }
    }
}
