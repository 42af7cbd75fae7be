/*
 * Builds a SWS path from this object's child transforms. Each child whose position has no collider
 * within detectionRadius on the target layers becomes a waypoint, and the AirWall layer is always
 * added to those layers in Awake. Tree-type paths are cut down to what
 * TransformPathUtility.GetLongestLinearPath returns. When enough waypoints remain, the path is
 * created on the PathManager and registered with NavManager, and _result records whether that
 * happened. IsTreePathAvailable runs the same detection and reports that flag for tree-type paths
 * only.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮助初始化路径的工具类
/// </summary>
namespace Calletix
{
    /// <summary>
    /// 帮助初始化路径的工具类
    /// </summary>
    [RequireComponent(typeof(SWS.PathManager))]
    public class PathInitHelper : MonoBehaviour
    {
        [Header("检测半径")]
        [SerializeField] private float detectionRadius = 0.1f;

        [Header("检测层级")]
        [SerializeField] private LayerMask targetLayers;

        [Header("是否检测触发器")]
        [SerializeField] private bool useTriggers = true;

        [Header("最小有效航点数量")]
        [SerializeField, Min(2)] private int minWaypointCount = 2;

        [Header("是否检测方向")]
        [SerializeField] private bool checkDirection;

        [Header("上方检测点")]
        [SerializeField] private List<Transform> upPointList;

        [Header("下方检测点")]
        [SerializeField] private Transform downPoint;

        private SWS.PathManager _pathManager;
        /// <summary>
        /// Reset at the start of every detection and set true only after the path is created and
        /// registered.
        /// </summary>
        private bool _result = false;

        private void Awake()
        {
            _pathManager = GetComponent<SWS.PathManager>();
            if (_pathManager == null)
            {
                Debug.LogError("PathManager is null");
            }

            // 将 AirWall 层加入检测层级
            int airWallLayer = LayerMask.NameToLayer("AirWall");
            if (airWallLayer == -1)
            {
                Debug.LogError("AirWall layer not found");
                // Returning here skips only the AirWall addition; the inspector layers are still
                // used.
                return;
            }
            else
            {
                // OR-ing in the AirWall bit means children that overlap an air wall are never
                // taken as waypoints.
                targetLayers |= (1 << airWallLayer);
            }
        }

        public void Init()
        {
            PerformDetection();
        }

        private void PerformDetection()
        {
            _result = false;

            // When enabled, every up point must sit at or above downPoint on the y axis. A missing
            // point or a lower up point ends detection with no path built and _result still false.
            if (checkDirection)
            {
                if (upPointList == null || downPoint == null)
                {
                    Debug.LogError("上方检测点或下方检测点为空。");
                    return;
                }
                foreach (var upPoint in upPointList)
                {
                    if (upPoint == null)
                    {
                        Debug.LogError("上方检测点为空。");
                        return;
                    }
                    if (upPoint.position.y < downPoint.position.y)
                    {
                        Debug.Log("上方检测点应该在下方检测点之上。");
                        return;
                    }
                }
            }

            // 获取所有子物体作为航点
            List<Transform> localWaypoints = new List<Transform>();
            // Children are visited in hierarchy order, so the waypoint order follows the child
            // order.
            foreach (Transform child in transform)
            {
                Collider2D[] hits = Physics2D.OverlapCircleAll(child.position, detectionRadius, targetLayers);
                if (!useTriggers)
                {
                    // With useTriggers off, trigger colliders are removed from the hits, so a
                    // child that touches only triggers still counts as free.
                    hits = System.Array.FindAll(hits, collider => !collider.isTrigger);
                }
                if (hits.Length == 0) // 无碰撞则视为有效航点  
                {
                    localWaypoints.Add(child);
                }
            }

            PathData data = GetComponent<PathData>();
            if (data != null)
            {
                // 判断是否是树栖生物路径
                if (data.pathType == CreatureType.树栖)
                {
                    localWaypoints = TransformPathUtility.GetLongestLinearPath(localWaypoints);
                }
            }
            else
            {
                // Without PathData the method only logs, and it carries on with every free child
                // as a waypoint.
                Debug.LogError("PathData is null");
            }

            // With the default minimum of 2, a single free child builds no path and leaves _result
            // false.
            if (localWaypoints.Count < minWaypointCount)
            {
                Debug.Log("有效航点数量不足。");
                return;
            }

            _pathManager.Create(localWaypoints.ToArray(), false);

            // Each successful detection calls AddPath again, so running Init twice registers this
            // path twice.
            NavManager.instance.AddPath(_pathManager);
            _result = true;
        }

        /// <summary>
        /// In the editor, draws a red line from downPoint to each up point, with a larger cube at
        /// the down end, to show the direction check.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (upPointList == null || downPoint == null)
            {
                return;
            }

            foreach (var upPoint in upPointList)
            {
                Gizmos.color = Color.red;
                Vector3 start = downPoint.position;
                Vector3 end = upPoint.position;

                Gizmos.DrawLine(start, end);
                Gizmos.DrawCube(start, Vector3.one * 0.15f);
                Gizmos.DrawCube(end, Vector3.one * 0.075f);
            }
        }

        /// <summary>
        /// Non-tree paths return false without running detection. For tree paths, the check runs
        /// the full detection, which also creates and registers the path when it succeeds.
        /// </summary>
        public bool IsTreePathAvailable()
        {
            PathData pathData = GetComponent<PathData>();
            if (pathData == null)
            {
                Debug.LogError($"[PathInitHelper] PathData is null");
                return false;
            }

            if (pathData.pathType != CreatureType.树栖)
            {
                return false;
            }

            // 执行检测
            Init();

            return _result; // 返回针对树栖路径的专用检测结果
        }
    }
}
