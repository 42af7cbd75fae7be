using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 存档管理（Easy Save 3）：设置存在 SettingsFile.es3（SaveData / LoadData），游戏存在 SaveFile.es3。
    /// Start loads the game before DataManager.Start (execution order -60 &lt; -50) and sends "OnLoadDone" with the
    /// seconds the game was closed (a long; 0 for a new game). The game is saved every autoSaveInterval seconds
    /// ("OnSaveStart" first, for the HUD's hint), when the shop or the mate boxes close, when the landscape editor
    /// closes and on quit. While the editor is open the autosave stops and the landscape keys keep what
    /// SaveLandscapeManager wrote when it opened.
    /// Creatures are written by ES3UserType_IdleObject; on load each one is first rebuilt from its template
    /// (IdleDatabase, or RM.guideGameObject for the guide) in its box and registered under its saved reference
    /// id, so the user types of the creatures and of the mate boxes find it.
    /// </summary>
    [DefaultExecutionOrder(-60)]
    public class SaveManager : MonoBehaviour
    {
        public static SaveManager instance;

        public const string SaveFile = "SaveFile.es3";
        private const int SaveVersion = 1;
        private const int GuideId = 3;

        // 存档键
        private const string KeyVersion = "Version", KeySaveTime = "SaveTime", KeyDataManager = "DataManager";
        private const string KeyCreatureRefs = "CreatureRefs", KeyCreatures = "IdleObjects";
        private const string KeyMateBoxRefs = "MateBoxRefs", KeyMateBoxController = "MateBoxController", KeyArchive = "Archive";
        private const string KeyLandscapeManager = "LandscapeManager", KeyLandscapeLayout = "LandscapeLayout";
        private const string KeyLandscapesDataController = "LandscapesDataController";
        private const string KeyLandscapeStoreRefs = "LandscapeStoreRefs", KeyLandscapeStoreData = "LandscapeStoreData";

        [Tooltip("自动存档间隔（秒）")] [SerializeField] private float autoSaveInterval = 60f;
        [Tooltip("Demo存档，相对路径在persistentDataPath下")] [SerializeField] private string demoSaveFile = "DemoSaveFile.es3";
        [Tooltip("导出存档的文件夹，在persistentDataPath下")] [SerializeField] private string exportFolder = "Exports";

        private float autoSaveTimer;
        private bool isAutoSaveStopped;
        private bool isResetting;

        #region Save data

        [Serializable]
        public class BoxState
        {
            public bool isUnlocked;
            public int capacity;
        }

        /// <summary>
        /// DataManager's state: every field here named like a DataManager field (same type) is copied by name;
        /// randomLandscapeIds and boxStates are handled apart.
        /// </summary>
        [Serializable]
        public class GameData
        {
            public double totalMoney, maxTotalMoney;
            public float incomeMultiplier = 1f;
            public int cheatCount;
            public List<int> toolLevels = new List<int>();
            public float expPerFeed, autoFeedInterval, guideOutput;
            public int foodLevel = 1, guideFeedCount, qteSolvedCount;
            public ColorType guideColor;
            public int completedTutorialStepIndex = -1;
            public bool isTutorialDone, isFirstGuideDone, isCardHintShown, isDemoRewardClaimed, isLandscapeSkinChanged, hasFirstSpecialColor;
            public int totalRaisedCount, mateBoxHatchCount, mateBoxWhiteCount, sortingOrderIndex;
            public int unlockedShopLevel;
            public List<int> newUnlockedInsectIndexList = new List<int>();
            public int activeBoxIndex;
            public List<int> lockedLandscapeIndexes = new List<int>();
            public int landscapeRefreshLevel, landscapeRefreshItemCount;
            public float landscapeRefreshTimer;
            public int landscapeRefreshBoughtCount;

            public List<int> randomLandscapeIds = new List<int>();
            public List<BoxState> boxStates = new List<BoxState>();
        }

        /// <summary>
        /// An object to rebuild before the user types read it: its reference id, its id (creature or landscape),
        /// and for a creature its place (box = index in DataManager.boxes, or mateBox = index in mateBoxes).
        /// </summary>
        [Serializable]
        public class SavedObject
        {
            public string refId;
            public int id;
            public int box = -1;
            public int mateBox = -1;
        }

        [Serializable]
        public class ArchiveRecord
        {
            public int id;
            public bool isRewardCollected;
            public List<ArchivedIdleColorData> colorDataList = new List<ArchivedIdleColorData>();
        }

        #endregion

        #region Unity Message Handler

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
            MessageDispatcher.AddListener("OnShopClose", OnPanelClose, true);
            MessageDispatcher.AddListener("OnMateBoxClose", OnPanelClose, true);
            MessageDispatcher.AddListener("OnUILandscapeShow", OnUILandscapeShow, true);
            MessageDispatcher.AddListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnShopClose", OnPanelClose, true);
            MessageDispatcher.RemoveListener("OnMateBoxClose", OnPanelClose, true);
            MessageDispatcher.RemoveListener("OnUILandscapeShow", OnUILandscapeShow, true);
            MessageDispatcher.RemoveListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        private void Start()
        {
            long offlineSeconds = LoadGame();
            // DataManager holds the offline time until its own Start has built the boxes.
            MessageDispatcher.SendMessageData("OnLoadDone", offlineSeconds);
        }

        private void Update()
        {
            if (isAutoSaveStopped || isResetting || autoSaveInterval <= 0f) return;

            autoSaveTimer += Time.deltaTime;
            if (autoSaveTimer < autoSaveInterval) return;

            autoSaveTimer = 0f;
            MessageDispatcher.SendMessage("OnSaveStart", 0f);
            SaveGame();
        }

        private void OnApplicationQuit()
        {
            if (!isResetting) SaveGame();
        }

        // 购买、配对后立即存档
        private void OnPanelClose(IMessage message)
        {
            if (!isAutoSaveStopped) SaveGame();
        }

        private void OnUILandscapeShow(IMessage message)
        {
            StopAutoSaveOnInterval();
        }

        private void OnUILandscapeClose(IMessage message)
        {
            StartAutoSaveOnInterval();
            SaveGame();
        }

        #endregion

        #region Settings

        public static void SaveData<T>(string key, T value, string file)
        {
            ES3.Save(key, value, file);
        }

        /// <summary>ES3.Load with a default: a missing key or file gives defaultValue.</summary>
        public static T LoadData<T>(string key, string file, T defaultValue)
        {
            return ES3.Load(key, file, defaultValue);
        }

        #endregion

        #region Save

        /// <summary>Stops the interval autosave (the landscape editor opens); StartAutoSaveOnInterval restarts it.</summary>
        public void StopAutoSaveOnInterval()
        {
            isAutoSaveStopped = true;
        }

        public void StartAutoSaveOnInterval()
        {
            isAutoSaveStopped = false;
            autoSaveTimer = 0f;
        }

        /// <summary>
        /// Writes the whole game to SaveFile.es3. While the autosave is stopped the landscape keys already in
        /// the file are kept.
        /// </summary>
        public void SaveGame()
        {
            Save(!isAutoSaveStopped);
        }

        /// <summary>False before DataManager has built the game (nothing to save yet) and while resetting.</summary>
        private bool Save(bool withLandscape)
        {
            var dataManager = DataManager.instance;
            if (isResetting || !dataManager.IsInitialized) return false;

            ES3.Save(KeyVersion, SaveVersion, SaveFile);
            ES3.Save(KeySaveTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), SaveFile);
            ES3.Save(KeyDataManager, GetGameData(dataManager), SaveFile);
            SaveCreatures(dataManager);
            ES3.Save(KeyArchive, GetArchiveRecords(), SaveFile);
            if (withLandscape) WriteLandscapes(SaveFile);
            return true;
        }

        /// <summary>
        /// Saves the landscape state (unlocked skins and bases, placed pieces, stock) to the file: UIHud calls it
        /// when the editor opens. Before the first save of a game the whole game is written.
        /// </summary>
        public void SaveLandscapeManager(string file)
        {
            if (file == SaveFile && !ES3.KeyExists(KeyDataManager, SaveFile) && Save(true)) return;
            WriteLandscapes(file);
        }

        private static GameData GetGameData(DataManager dataManager)
        {
            var data = new GameData();
            CopyFields(dataManager, data);
            data.randomLandscapeIds = dataManager.GetRandomLandscapeIds();
            data.boxStates = dataManager.boxes.Select(x => new BoxState { isUnlocked = x.isUnlocked, capacity = x.capacity }).ToList();
            return data;
        }

        private static void CopyFields(object from, object to)
        {
            foreach (var field in typeof(GameData).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var managerField = typeof(DataManager).GetField(field.Name, BindingFlags.Public | BindingFlags.Instance);
                if (managerField == null || managerField.FieldType != field.FieldType) continue;

                var value = (from is GameData ? field : managerField).GetValue(from);
                (to is GameData ? field : managerField).SetValue(to, value is List<int> list ? new List<int>(list) : value);
            }
        }

        /// <summary>Every creature directly under an eco box or a mate box, the guide too, in child order.</summary>
        private static void SaveCreatures(DataManager dataManager)
        {
            var refs = new List<SavedObject>();
            var idles = new List<IdleObject>();
            var mateBoxes = dataManager.mateBoxController.mateBoxes;
            for (int i = 0; i < dataManager.boxes.Count; i++) CollectCreatures(dataManager.boxes[i], i, -1, refs, idles);
            for (int i = 0; i < mateBoxes.Count; i++) CollectCreatures(mateBoxes[i], -1, i, refs, idles);

            ES3.Save(KeyCreatureRefs, refs, SaveFile);
            ES3.Save(KeyCreatures, idles, SaveFile);
            ES3.Save(KeyMateBoxRefs, mateBoxes.Select(x => ES3ReferenceMgr.GetOrAddId(x)).ToList(), SaveFile);
            ES3.Save(KeyMateBoxController, dataManager.mateBoxController, SaveFile);
        }

        private static void CollectCreatures(Component parent, int box, int mateBox, List<SavedObject> refs, List<IdleObject> idles)
        {
            foreach (Transform child in parent.transform)
            {
                var idle = child.GetComponent<IdleObject>();
                if (idle == null) continue;
                refs.Add(new SavedObject { refId = ES3ReferenceMgr.GetOrAddId(idle), id = idle.id, box = box, mateBox = mateBox });
                idles.Add(idle);
            }
        }

        private static List<ArchiveRecord> GetArchiveRecords()
        {
            return ArchiveManager.instance.GetArchivedIdleDataListUnlocked()
                .Select(x => new ArchiveRecord { id = x.id, isRewardCollected = x.isRewardCollected, colorDataList = x.colorDataList })
                .ToList();
        }

        private static void WriteLandscapes(string file)
        {
            var landscapeManager = LandscapeManager.instance;
            ES3.Save(KeyLandscapeManager, landscapeManager, file);
            ES3.Save(KeyLandscapeLayout, landscapeManager.GetSaveData(), file);

            var controller = LandscapesDataController.instance;
            var records = controller.GetComponentsInChildren<LandscapeStoreData>(true).ToList();
            ES3.Save(KeyLandscapeStoreRefs, records.Select(x => new SavedObject { refId = ES3ReferenceMgr.GetOrAddId(x), id = x.id }).ToList(), file);
            ES3.Save(KeyLandscapesDataController, controller, file);
            ES3.Save(KeyLandscapeStoreData, records, file);
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads SaveFile.es3 into the scene; returns the seconds since it was saved (0: new game). A damaged file
        /// is deleted and a new game starts, so the next save writes a new file.
        /// </summary>
        private long LoadGame()
        {
            if (!ES3.FileExists(SaveFile))
            {
                Debug.Log("[SaveManager] No save file: new game");
                return 0L;
            }

            try
            {
                // Plain data first: a damaged file fails here, before the scene is touched.
                var data = ES3.Load<GameData>(KeyDataManager, SaveFile);
                var creatureRefs = ES3.Load(KeyCreatureRefs, SaveFile, new List<SavedObject>());
                var archive = ES3.Load(KeyArchive, SaveFile, new List<ArchiveRecord>());
                long savedAt = ES3.Load(KeySaveTime, SaveFile, 0L);

                ApplyGameData(data);
                LoadCreatures(creatureRefs);
                LoadArchive(archive);
                LoadLandscapes();
                if (DataManager.instance.IsInitialized) DataManager.instance.RefreshUnlockedBoxes();

                long offlineSeconds = savedAt > 0 ? Math.Max(0L, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - savedAt) : 0L;
                Debug.Log($"[SaveManager] Loaded: {creatureRefs.Count} creatures, money {data.totalMoney}, offline {offlineSeconds}s");
                return offlineSeconds;
            }
            catch (Exception e)
            {
                Debug.LogError($"[SaveManager] Save file damaged, starting a new game: {e.GetType().Name}: {e.Message}");
                ES3.DeleteFile(SaveFile);
                return 0L;
            }
        }

        private static void ApplyGameData(GameData data)
        {
            var dataManager = DataManager.instance;
            CopyFields(data, dataManager);
            for (int i = 0; i < data.boxStates.Count; i++)
            {
                dataManager.boxes[i].isUnlocked = data.boxStates[i].isUnlocked;
                dataManager.boxes[i].capacity = data.boxStates[i].capacity;
            }
            dataManager.SetRandomLandscapeIds(data.randomLandscapeIds);
        }

        /// <summary>
        /// Replaces the creatures in the boxes and mate boxes: each saved one is rebuilt from its template under
        /// its saved reference id, then ES3UserType_IdleObject and ES3UserType_MateBox(Controller) read into them.
        /// </summary>
        private static void LoadCreatures(List<SavedObject> refs)
        {
            var dataManager = DataManager.instance;
            var mateBoxes = dataManager.mateBoxController.mateBoxes;

            // 场景里原有的生物让位给存档
            var parents = dataManager.boxes.Select(x => x.transform).Concat(mateBoxes.Select(x => x.transform));
            foreach (var parent in parents.ToList())
            {
                foreach (var child in parent.Cast<Transform>().Where(x => x.GetComponent<IdleObject>() != null).ToList())
                {
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }

            foreach (var saved in refs)
            {
                var parent = saved.box >= 0 ? dataManager.boxes[saved.box].transform : mateBoxes[saved.mateBox].transform;
                var go = Instantiate(GetTemplate(saved.id).gameObject, parent);
                go.name = saved.id.ToString("D4");
                go.SetActive(true);
                ES3ReferenceMgr.Register(go.GetComponent<IdleObject>(), saved.refId);
            }

            foreach (var idle in ES3.Load(KeyCreatures, SaveFile, new List<IdleObject>()))
            {
                RepairReferences(idle, GetTemplate(idle.id));
            }

            var mateBoxIds = ES3.Load(KeyMateBoxRefs, SaveFile, new List<string>());
            for (int i = 0; i < mateBoxIds.Count; i++)
            {
                ES3ReferenceMgr.Register(mateBoxes[i], mateBoxIds[i]);
            }
            ES3.LoadInto(KeyMateBoxController, SaveFile, dataManager.mateBoxController);
        }

        private static IdleObject GetTemplate(int id)
        {
            if (id == GuideId)
            {
                return RM.instance.guideGameObject.GetComponent<IdleObject>();
            }
            return IdleDatabase.instance.GetIdleObjectById(id);
        }

        /// <summary>
        /// Asset and template references that a new run cannot resolve from the file come back null: they are
        /// the template's (the creature is a copy of it; nextStagesList is a tail of the template's list).
        /// </summary>
        private static void RepairReferences(IdleObject idle, IdleObject template)
        {
            if (idle.icons == null || idle.icons.Count == 0 || idle.icons.Contains(null)) idle.icons = template.icons.ToList();
            if (idle.prefabs == null || idle.prefabs.Count == 0 || idle.prefabs.Contains(null)) idle.prefabs = template.prefabs.ToList();
            if (idle.id == GuideId && (idle.icons.Count == 0 || idle.prefabs.Count == 0))
            {
                // 向导的数据来自表格第3行（同DataManager.ChangeGuideColor）
                idle.icons = new List<Sprite>();
                idle.prefabs = new List<GameObject>();
                idle.InitSheetData();
            }

            int color = (int)idle.colorType;
            if (idle.icon == null && color < idle.icons.Count) idle.icon = idle.icons[color];
            if (idle.prefab == null && color < idle.prefabs.Count) idle.prefab = idle.prefabs[color];
            if (idle.nextStageIdleObject == null) idle.nextStageIdleObject = template.nextStageIdleObject;
            if (idle.babyIdleObject == null) idle.babyIdleObject = template.babyIdleObject;

            if (idle.nextStagesList == null) idle.nextStagesList = new List<NextStage>();
            var stages = idle.nextStagesList;
            var templateStages = template.nextStagesList;
            for (int i = 0; i < stages.Count; i++)
            {
                int j = templateStages.Count - stages.Count + i;
                if (stages[i] != null && stages[i].nextStage == null && j >= 0) stages[i].nextStage = templateStages[j].nextStage;
            }
            stages.RemoveAll(x => x == null || x.nextStage == null);

            // bioName is not saved: rebuild it for the colour (an adult's name carries its colour term)
            if (idle.growthStage != GrowthStage.成虫 || idle.isSingleColor || (idle.colorTerms != null && color < idle.colorTerms.Count))
            {
                idle.bioName = idle.GetBioName(idle.colorType);
            }
        }

        private static void LoadArchive(List<ArchiveRecord> records)
        {
            foreach (var record in records)
            {
                var data = ArchiveManager.instance.GetArchivedIdleData(record.id);
                if (data == null || record.colorDataList == null) continue;
                for (int i = 0; i < data.colorDataList.Count && i < record.colorDataList.Count; i++)
                {
                    if (record.colorDataList[i] != null) data.colorDataList[i] = record.colorDataList[i];
                }
                data.isRewardCollected = record.isRewardCollected;
            }
        }

        private static void LoadLandscapes()
        {
            var landscapeManager = LandscapeManager.instance;
            if (ES3.KeyExists(KeyLandscapeManager, SaveFile))
            {
                ES3.LoadInto(KeyLandscapeManager, SaveFile, landscapeManager);
                landscapeManager.LoadSaveData(ES3.Load<LandscapeManager.SaveData>(KeyLandscapeLayout, SaveFile, null));
            }

            var controller = LandscapesDataController.instance;
            if (ES3.KeyExists(KeyLandscapeStoreData, SaveFile))
            {
                // Records are children named by id: make them first, under the saved reference ids.
                foreach (var saved in ES3.Load(KeyLandscapeStoreRefs, SaveFile, new List<SavedObject>()))
                {
                    ES3ReferenceMgr.Register(controller.GetLandscapeStoreData(saved.id), saved.refId);
                }
                ES3.LoadInto(KeyLandscapesDataController, SaveFile, controller);
                ES3.Load(KeyLandscapeStoreData, SaveFile, new List<LandscapeStoreData>());
            }
        }

        #endregion

        #region Options

        /// <summary>Saves now (file = SaveFile.es3), then copies the file to persistentDataPath/Exports with a time stamp.</summary>
        public bool ExportSaveFile(string file)
        {
            if (file == SaveFile && !isAutoSaveStopped) SaveGame();
            if (!ES3.FileExists(file))
            {
                Debug.LogError($"[SaveManager] Export: no save file {file}");
                return false;
            }

            var target = Path.Combine(Application.persistentDataPath, exportFolder,
                $"{Path.GetFileNameWithoutExtension(file)}_{DateTime.Now:yyyyMMdd_HHmmss}{Path.GetExtension(file)}");
            ES3.CopyFile(file, target);
            Debug.Log($"[SaveManager] Save exported to {target}");
            return true;
        }

        public void OpenSaveFolder()
        {
            Application.OpenURL(new Uri(Application.persistentDataPath).AbsoluteUri);
        }

        /// <summary>Deletes the game's save (the settings stay) and restarts the game; nothing is saved on the way out.</summary>
        public void ResetGame()
        {
            isResetting = true;
            StopAutoSaveOnInterval();
            ES3.DeleteFile(SaveFile);
            Debug.Log("[SaveManager] Save deleted, restarting");
            RestartManager.Instance.RestartGame();
        }

        public bool HasDemoSaveFile()
        {
            return ES3.FileExists(demoSaveFile);
        }

        /// <summary>Archive entries (species colours) unlocked in the demo save.</summary>
        public int GetDemoUnlockedNumbers()
        {
            return ES3.Load(KeyArchive, demoSaveFile, new List<ArchiveRecord>())
                .Sum(x => x.colorDataList.Count(c => c.hasBeenRaised));
        }

        /// <summary>The demo save's money; 0 when it has none.</summary>
        public double GetDemoTotalMoney()
        {
            return ES3.Load(KeyDataManager, demoSaveFile, new GameData()).totalMoney;
        }

        #endregion
    }
}
