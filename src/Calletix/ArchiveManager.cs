using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 图鉴: one ArchivedIdleData per species (keyed by the adult id), kept as children of this
    /// object. The records are made from IdleDatabase on first use, so a save can fill them.
    /// </summary>
    public class ArchiveManager : MonoBehaviour
    {
        public static ArchiveManager instance;

        [Tooltip("图鉴记录，按ID排列")] public List<ArchivedIdleData> archivedIdleDataList = new List<ArchivedIdleData>();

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

        private void Start()
        {
            InitArchivedIdleData();
        }

        private void InitArchivedIdleData()
        {
            if (archivedIdleDataList.Count > 0) return;

            foreach (var adult in IdleDatabase.instance.GetAdultIdleObjects())
            {
                var data = ArchivedIdleData.Create(adult);
                data.name = "ArchivedIdleData_" + adult.id;
                data.transform.SetParent(transform, false);
                archivedIdleDataList.Add(data);
            }
        }

        public ArchivedIdleData GetArchivedIdleData(int adultId)
        {
            InitArchivedIdleData();
            return archivedIdleDataList.Find(x => x.id == adultId);
        }

        /// <summary>
        /// 记录一只成虫: its colour counts once more, with its size as the length.
        /// </summary>
        public void UpdateArchiveData(IdleObject idleObject)
        {
            // 向导不是物种
            if (idleObject.id == 3) return;

            var data = GetArchivedIdleData(idleObject.id);
            if (data == null)
            {
                Debug.LogError($"#Archive# No archive record for ID: {idleObject.id}");
                return;
            }
            data.UpdateData(idleObject.colorType, idleObject.size, idleObject);
        }

        public bool IsAllArchiveCompleted()
        {
            InitArchivedIdleData();
            return archivedIdleDataList.Count > 0 && archivedIdleDataList.All(x => x.AllHasBeenRaised());
        }

        /// <summary>
        /// Every multi-colour species has raised its gold (F) colour; single-colour ones have none.
        /// </summary>
        public bool IsAllGoldenArchiveCompleted()
        {
            InitArchivedIdleData();
            var multiColorList = archivedIdleDataList.Where(x => !x.isSingleColor).ToList();
            return multiColorList.Count > 0 && multiColorList.All(x => x.colorDataList[(int)ColorType.F].hasBeenRaised);
        }

        /// <summary>
        /// Raised colour slots over all slots (a single-colour species has one), 0..1.
        /// </summary>
        public float GetArchiveCompletionRatio()
        {
            InitArchivedIdleData();
            int total = archivedIdleDataList.Sum(x => x.colorDataList.Count);
            if (total == 0) return 0f;
            return (float)archivedIdleDataList.Sum(x => x.colorDataList.Count(c => c.hasBeenRaised)) / total;
        }

        public List<ArchivedIdleData> GetArchivedIdleDataListUnlocked()
        {
            InitArchivedIdleData();
            return archivedIdleDataList.ToList();
        }

        public List<ArchivedIdleData> GetLandArchivedIdleDataList()
        {
            return GetArchivedIdleDataList(CreatureType.陆行);
        }

        public List<ArchivedIdleData> GetTreeArchivedIdleDataList()
        {
            return GetArchivedIdleDataList(CreatureType.树栖);
        }

        public List<ArchivedIdleData> GetAirArchivedIdleDataList()
        {
            return GetArchivedIdleDataList(CreatureType.飞行);
        }

        public List<ArchivedIdleData> GetWaterArchivedIdleDataList()
        {
            return GetArchivedIdleDataList(CreatureType.游动);
        }

        public List<ArchivedIdleData> GetBottomArchivedIdleDataList()
        {
            return GetArchivedIdleDataList(CreatureType.底栖);
        }

        /// <summary>
        /// The category is the adult's creature type.
        /// </summary>
        private List<ArchivedIdleData> GetArchivedIdleDataList(CreatureType creatureType)
        {
            InitArchivedIdleData();
            return archivedIdleDataList.Where(x => IdleDatabase.instance.GetIdleObjectById(x.id).creatureType == creatureType).ToList();
        }

        /// <summary>
        /// 红点: a record shows one while a first raise is unseen or its completion reward waits.
        /// </summary>
        public bool AnyHasBeenRaisedDirty()
        {
            return GetArchivedIdleDataListUnlocked().Any(x => x.HasRedDot());
        }

        private bool AnyHasRedDot(CreatureType creatureType)
        {
            return GetArchivedIdleDataList(creatureType).Any(x => x.HasRedDot());
        }

        public bool AnyLandHasBeenRaisedDirty()
        {
            return AnyHasRedDot(CreatureType.陆行);
        }

        public bool AnyTreeHasBeenRaisedDirty()
        {
            return AnyHasRedDot(CreatureType.树栖);
        }

        public bool AnyAirHasBeenRaisedDirty()
        {
            return AnyHasRedDot(CreatureType.飞行);
        }

        public bool AnyWaterHasBeenRaisedDirty()
        {
            return AnyHasRedDot(CreatureType.游动);
        }

        public bool AnyBottomHasBeenRaisedDirty()
        {
            return AnyHasRedDot(CreatureType.底栖);
        }
    }
}
