using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 生物数据库: one template IdleObject per row of the Idles sheet, as a child named by its
    /// four-digit id. Templates never grow (IdleObject.InitIsActive); new creatures are copies.
    /// Builds them in its Start, after InitializeEasySpreadsheet loaded the sheet in its Awake and
    /// before the Starts of SaveManager and DataManager, which read them.
    /// </summary>
    [DefaultExecutionOrder(-90)]
    public class IdleDatabase : MonoBehaviour
    {
        /// <summary>
        /// Side-effect configs of one creature id, set in the inspector (the sheet has no column
        /// for them).
        /// </summary>
        [Serializable]
        public class IdleSideEffects
        {
            public int id;
            public List<SideEffectConfig> configs = new List<SideEffectConfig>();
        }

        public static IdleDatabase instance;

        [Tooltip("生物模板，按ID排列")] public List<IdleObject> idleObjects = new List<IdleObject>();

        [Tooltip("协同效果配置")]
        [SerializeField] private List<IdleSideEffects> sideEffects = new List<IdleSideEffects>
        {
            new IdleSideEffects { id = 2023, configs = { new SideEffectConfig { sideEffectType = SideEffectType.Predation, targetID = 1013, minTargetCount = 1, effectValue = 0.1f } } },
            new IdleSideEffects { id = 1023, configs = { new SideEffectConfig { sideEffectType = SideEffectType.Cooperation, targetID = 3023, minTargetCount = 2, effectValue = 0.05f } } },
            new IdleSideEffects { id = 3013, configs = { new SideEffectConfig { sideEffectType = SideEffectType.Mutualism, targetID = 1023, minTargetCount = 1, effectValue = 0.05f } } },
            new IdleSideEffects { id = 3033, configs = { new SideEffectConfig { sideEffectType = SideEffectType.Competition, targetID = 3013, minTargetCount = 2, effectValue = -0.1f } } },
            new IdleSideEffects { id = 5023, configs = { new SideEffectConfig { sideEffectType = SideEffectType.Antagonism, targetID = 4033, minTargetCount = 1, effectValue = 0f } } },
        };

        private readonly Dictionary<int, IdleObject> _idleObjectDict = new Dictionary<int, IdleObject>();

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

        /// <summary>
        /// First every row gets its object and sheet data, then Init links the stages, since it
        /// looks up the neighbouring ids.
        /// </summary>
        private void Start()
        {
            // The guide (id 3) is not a species and has no template.
            foreach (var row in Es.DataTables.GetIdlesList().Where(x => x.Id >= 1000 && x.Id <= 9999).OrderBy(x => x.Id))
            {
                var go = new GameObject(row.Id.ToString());
                go.transform.SetParent(transform, false);
                var idle = go.AddComponent<IdleObject>();
                idle.icons = new List<Sprite>();
                idle.prefabs = new List<GameObject>();
                idle.sideEffectConfigs = sideEffects.Where(x => x.id == row.Id).SelectMany(x => x.configs).Select(x => new SideEffectConfig(x)).ToList();
                idle.InitID();
                idle.InitSheetData();
                idleObjects.Add(idle);
                _idleObjectDict[idle.id] = idle;
            }

            foreach (var idle in idleObjects)
            {
                idle.Init();
            }
        }

        /// <summary>
        /// Null when there is no template. Callers probe neighbouring stages on purpose (a species
        /// without pupa has no xxx2), so only an id of an unknown family is logged.
        /// </summary>
        public IdleObject GetIdleObjectById(int id)
        {
            if (_idleObjectDict.TryGetValue(id, out var idle) && idle != null)
            {
                return idle;
            }
            if (!_idleObjectDict.Keys.Any(x => x / 10 == id / 10))
            {
                Debug.LogError($"[IdleDatabase] IdleObject not found: {id}");
            }
            return null;
        }

        /// <summary>
        /// 每个物种的成虫，按ID排列
        /// </summary>
        public List<IdleObject> GetAdultIdleObjects()
        {
            return idleObjects.Where(x => x.growthStage == GrowthStage.成虫).ToList();
        }

        /// <summary>
        /// Whether one of the ids is a template whose adult is of this type (the shop's per-type red
        /// dot; the shop filters by the adult's type too).
        /// </summary>
        public bool HasCertainSellableIdleObjects(CreatureType type, List<int> ids)
        {
            return ids.Any(id => _idleObjectDict.TryGetValue(id, out var idle)
                && _idleObjectDict.TryGetValue(idle.adultIdleID, out var adult) && adult.creatureType == type);
        }
    }
}
