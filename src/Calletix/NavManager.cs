using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using SWS;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 路径管理: the movement paths creatures follow. Every PathInitHelper checks its waypoints
    /// against the decor and walls and registers its path through AddPath; perch paths are those
    /// carrying a StationPoint. Only paths in the active hierarchy are handed out, so the decor of
    /// hidden eco boxes is never used. Paths are checked again when the box changes and when the
    /// landscape editor closes, since moved decor frees or blocks waypoints.
    /// </summary>
    public class NavManager : MonoBehaviour
    {
        public static NavManager instance;

        public bool isInitialized;

        [SerializeField] private List<PathManager> pathManagers = new List<PathManager>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnEnable()
        {
            MessageDispatcher.AddListener("OnBoxChanged", OnBoxChanged, true);
            MessageDispatcher.AddListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnBoxChanged", OnBoxChanged, true);
            MessageDispatcher.RemoveListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        private void Start()
        {
            RefreshPaths();
            isInitialized = true;
        }

        private void OnBoxChanged(IMessage message)
        {
            // The decor of the new box becomes active during this frame's Update.
            StartCoroutine(RefreshPathsNextFrame());
        }

        private void OnUILandscapeClose(IMessage message)
        {
            RefreshPaths();
        }

        private IEnumerator RefreshPathsNextFrame()
        {
            yield return null;
            RefreshPaths();
        }

        /// <summary>
        /// Forgets every path and lets each active PathInitHelper check and register its own again.
        /// Creatures already on a path keep moving along it.
        /// </summary>
        public void RefreshPaths()
        {
            pathManagers.Clear();
            foreach (var helper in FindObjectsOfType<PathInitHelper>())
            {
                helper.Init();
            }
            // 停靠点路径 may come without a PathInitHelper.
            foreach (var stationPoint in FindObjectsOfType<StationPoint>())
            {
                var pathManager = stationPoint.GetComponent<PathManager>();
                if (pathManager != null) AddPath(pathManager);
            }
        }

        public void AddPath(PathManager pathManager)
        {
            if (pathManager == null || pathManagers.Contains(pathManager)) return;
            pathManagers.Add(pathManager);
        }

        private IEnumerable<PathManager> GetActivePaths()
        {
            pathManagers.RemoveAll(x => x == null);
            return pathManagers.Where(x => x.gameObject.activeInHierarchy && x.GetWaypointCount() > 0);
        }

        /// <summary>
        /// A roaming path of the creature type, picked by PathData.pathWeight; null when there is none.
        /// </summary>
        public PathManager GetRandomPath(CreatureType creatureType)
        {
            var roamingPaths = GetActivePaths()
                .Where(x => x.GetComponent<StationPoint>() == null && x.GetComponent<PathData>() != null)
                .ToList();

            var paths = roamingPaths.Where(x => x.GetComponent<PathData>().pathType == creatureType).ToList();
            if (paths.Count == 0)
            {
                Debug.LogError("[NavManager] No path available.");
                return null;
            }

            float totalWeight = paths.Sum(x => Mathf.Max(0f, x.GetComponent<PathData>().pathWeight));
            if (totalWeight <= 0f) return paths[Random.Range(0, paths.Count)];

            float randomValue = Random.Range(0f, totalWeight);
            foreach (var path in paths)
            {
                randomValue -= Mathf.Max(0f, path.GetComponent<PathData>().pathWeight);
                if (randomValue < 0f) return path;
            }
            return paths[paths.Count - 1];
        }

        /// <summary>
        /// A perch path whose StationPoint is free and usable where it stands now; null when all
        /// are taken. The caller occupies it.
        /// </summary>
        public PathManager GetRandomStationPath()
        {
            var paths = GetActivePaths()
                .Where(x =>
                {
                    var stationPoint = x.GetComponent<StationPoint>();
                    return stationPoint != null && !stationPoint.IsOccupied() && stationPoint.IsAvailable();
                })
                .ToList();
            return paths.Count == 0 ? null : paths[Random.Range(0, paths.Count)];
        }
    }
}
