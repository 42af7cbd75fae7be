/*
 * Tracks the landscape pieces placed in each eco box, each box's ground, water and wallpaper skin
 * choice, and which skins and box bases are unlocked. Pieces are instantiated from catalogue
 * prefabs into holders indexed by box, and Update shows only the active box's holder. Skin choices
 * are kept per box index in int lists and pushed onto that box's sprite renderers as materials
 * from a CSV skin table. GetSaveData snapshots the pieces and the skin lists, and LoadSaveData
 * rebuilds both from such a snapshot. Skin changes set DataManager.isLandscapeSkinChanged, while
 * placing a piece or closing the editor triggers achievement checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.Rendering;

namespace Calletix
{
    /// <summary>
    /// 造景管理：每个生态箱摆放的造景物，以及地面、水面、壁纸皮肤和生态箱底座的解锁。
    /// Placed pieces live under one holder per eco box (children of this object, in the order of
    /// DataManager.boxes); only the holder of the active box is shown. Box indices are positions in
    /// DataManager.boxes.
    /// </summary>
    public class LandscapeManager : MonoBehaviour
    {
        // ES3 reassigns this on load, so it stays a plain settable field.
        public static LandscapeManager instance;

        /// <summary>
        /// The three renderers that draw one box's skins. ApplySkin picks one by skin type, and a
        /// null renderer leaves that skin unapplied.
        /// </summary>
        [Serializable]
        public class BoxSkinRenderers
        {
            public SpriteRenderer ground;
            public SpriteRenderer water;
            public SpriteRenderer wallpaper;
        }

        /// <summary>
        /// One placed piece, as SaveManager stores it.
        /// </summary>
        [Serializable]
        public class PlacedLandscape
        {
            /// <summary>
            /// Index into landscapeHolders, passed to SpawnLandscape on load to choose the parent
            /// holder.
            /// </summary>
            public int boxIndex;
            public int id;
            /// <summary>
            /// Local position within the holder, not world position.
            /// </summary>
            public float x, y, z;
            /// <summary>
            /// Only X and Y scale are stored; LoadSaveData restores Z scale as 1.
            /// </summary>
            public float scaleX = 1f, scaleY = 1f;
            /// <summary>
            /// Only Z rotation is stored; X and Y rotation load as 0.
            /// </summary>
            public float rotationZ;
            /// <summary>
            /// Null when the piece has no SortingGroup; a null or empty value makes LoadSaveData
            /// keep the prefab's sorting.
            /// </summary>
            public string sortingLayerName;
            public int sortingOrder;
            /// <summary>
            /// The piece's currentSkinIndex, reapplied through Landscape.ChangeSkin, which only
            /// logs an index that is out of range.
            /// </summary>
            public int skinIndex;
        }

        [Serializable]
        public class SaveData
        {
            public List<PlacedLandscape> landscapes = new List<PlacedLandscape>();
            /// <summary>
            /// Snapshot of the per-box skin lists, indexed like landscapeHolders.
            /// </summary>
            public List<int> groundSkins = new List<int>();
            public List<int> waterSkins = new List<int>();
            public List<int> wallpaperSkins = new List<int>();
        }

        /// <summary>
        /// One holder per box, in the same order as DataManager.boxes; box indices from
        /// GetActiveBoxIndex index straight into this list.
        /// </summary>
        [Header("关联")]
        [SerializeField] private List<Transform> landscapeHolders = new List<Transform>();
        /// <summary>
        /// One renderer set per box, indexed like landscapeHolders; LoadSaveData applies skins to
        /// every entry.
        /// </summary>
        [SerializeField] private List<BoxSkinRenderers> boxSkinRenderers = new List<BoxSkinRenderers>();

        [Header("配置")]
        [SerializeField] private string skinDataPath = "LandscapeSkins";
        /// <summary>
        /// Local position inside the holder where a newly placed piece appears.
        /// </summary>
        [SerializeField] private Vector3 spawnPosition = new Vector3(-2f, -1f, 0f);
        [SerializeField] private List<MaterialConfig> materialConfigs = new List<MaterialConfig>();

        /// <summary>
        /// Skin 0 of each type starts unlocked and box bases start with none. The adders check
        /// Contains first, so no index is added twice.
        /// </summary>
        [Header("解锁（ES3 按字段名读写）")]
        [SerializeField] private List<int> unlockedGroundSkinIndexes = new List<int> { 0 };
        [SerializeField] private List<int> unlockedWaterSkinIndexes = new List<int> { 0 };
        [SerializeField] private List<int> unlockedWallpaperSkinIndexes = new List<int> { 0 };
        [SerializeField] private List<int> unlockedBoxBaseIndexes = new List<int>();

        /// <summary>
        /// Skin index chosen per box position. A list may be shorter than the box count, and
        /// GetSkinOfBox reads the missing entries as skin 0.
        /// </summary>
        [Header("动态数据")]
        [SerializeField] private List<int> groundSkins = new List<int>();
        [SerializeField] private List<int> waterSkins = new List<int>();
        [SerializeField] private List<int> wallpaperSkins = new List<int>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // Configs set in the Inspector take precedence; the CSV is read only when none are
            // set.
            if (materialConfigs.Count == 0)
            {
                LoadMaterialConfigs();
            }
        }

        private void OnEnable()
        {
            MessageDispatcher.AddListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnUILandscapeClose", OnUILandscapeClose, true);
        }

        /// <summary>
        /// Follows the active box every frame; SetActive is only called when a holder's state
        /// differs.
        /// </summary>
        private void Update()
        {
            var activeIndex = GetActiveBoxIndex();
            // While no box is active (-1), the holders keep whatever visibility they had.
            if (activeIndex < 0) return;

            for (var i = 0; i < landscapeHolders.Count; i++)
            {
                // Null holders are skipped; holders at indices past the box count never match
                // activeIndex and are hidden.
                if (landscapeHolders[i] != null && landscapeHolders[i].gameObject.activeSelf != (i == activeIndex))
                {
                    landscapeHolders[i].gameObject.SetActive(i == activeIndex);
                }
            }
        }

        /// <summary>
        /// 皮肤表：skinType,skinIndex,itemName,unlockID,iconPath,materialPath (CSV with a header).
        /// </summary>
        private void LoadMaterialConfigs()
        {
            var textAsset = Resources.Load<TextAsset>(skinDataPath);
            // Skip(1) drops the header row. Trim strips the carriage return left by CRLF line
            // endings, and blank or short lines fail the six-cell check.
            foreach (var line in textAsset.text.Split('\n').Skip(1))
            {
                var cells = line.Trim().Split(',');
                if (cells.Length < 6) continue;
                // A skin whose material is not among the resources gets a plain sprite material
                // named after it.
                var material = Resources.Load<Material>(cells[5]);
                if (material == null)
                {
                    material = new Material(Shader.Find("Sprites/Default")) { name = cells[2] };
                }

                // Enum.Parse and int.Parse throw on malformed cells, which ends the load at that
                // row.
                materialConfigs.Add(new MaterialConfig
                {
                    skinType = (SkinType)Enum.Parse(typeof(SkinType), cells[0]),
                    skinIndex = int.Parse(cells[1]),
                    itemName = cells[2],
                    unlockID = int.Parse(cells[3]),
                    icon = Resources.Load<Sprite>(cells[4]),
                    material = material,
                });
            }
        }

        #region 生态箱

        /// <summary>
        /// Index of the active box in DataManager.boxes, or -1 before the data is ready.
        /// </summary>
        public int GetActiveBoxIndex()
        {
            // Returning -1 lets Update, the skin getters and GetLandscapesOfActiveBox treat the
            // not-ready state as having no box.
            if (!DataManager.instance.IsInitialized) return -1;

            var activeBox = DataManager.instance.GetActiveBox();
            // IndexOf also gives -1 when the active box is not in the list.
            return activeBox == null ? -1 : DataManager.instance.boxes.IndexOf(activeBox);
        }

        public void AddUnlockedBoxBaseIndex(int boxIndex)
        {
            // A repeated unlock is ignored, so the list holds no duplicates.
            if (!unlockedBoxBaseIndexes.Contains(boxIndex))
            {
                unlockedBoxBaseIndexes.Add(boxIndex);
            }
        }

        public bool IsBoxBaseUnlocked(int boxIndex)
        {
            return unlockedBoxBaseIndexes.Contains(boxIndex);
        }

        #endregion

        #region 造景

        /// <summary>
        /// Takes one piece out of stock and places it in the active box, on top of its layer, then
        /// selects it in the editor.
        /// </summary>
        public void PlaceLandscapeObject(int id)
        {
            // GetLandscapeStoreData creates a missing record, so storeData is not null here.
            var storeData = LandscapesDataController.instance.GetLandscapeStoreData(id);
            // The piece is spawned into the active box's holder. The skin chosen is the unlocked
            // count minus one: 3 unlocked gives skin 2, and 0 unlocked is clamped to skin 0.
            var landscape = SpawnLandscape(id, GetActiveBoxIndex());
            landscape.transform.localPosition = spawnPosition;
            // The newest unlocked skin, as LandscapeStoreData applies after offline time.
            landscape.ChangeSkin(Mathf.Max(0, storeData.GetUnlockedCount() - 1));

            var sortingGroup = landscape.GetComponent<SortingGroup>();
            if (sortingGroup != null)
            {
                // The shared counter is bumped before use, so the new piece sorts one above every
                // piece placed through this counter before it.
                DataManager.instance.sortingOrderIndex += 1;
                sortingGroup.sortingOrder = DataManager.instance.sortingOrderIndex;
            }

            // One unit leaves stock; LandscapesDataController.AddLandscapeStoreData adds one back.
            storeData.number -= 1;

            // Opening the position tools selects the new piece so it can be moved at once.
            UIManager.instance.UILandscape.OpenPositionTools(landscape);
            SteamAchievements.Instance.CheckLandscapeCountOfActiveBox();
        }

        private Landscape SpawnLandscape(int id, int boxIndex)
        {
            // The prefab comes from the catalogue entry with this id; GetPrefab retries the
            // Resources load if nothing is cached.
            var prefab = LandscapeDatabase.instance.GetLandscapeObjectByID(id).GetPrefab();
            var newObject = Instantiate(prefab, landscapeHolders[boxIndex]);
            // Instantiate appends "(Clone)" to the name; it is replaced with the plain id.
            newObject.name = id.ToString();
            // Activating a prefab root saved inactive runs Landscape.Awake, which shows the
            // current skin.
            newObject.SetActive(true);

            var landscape = newObject.GetComponent<Landscape>();
            // Overwrites any id stored in the prefab, so later lookups by id match the id used to
            // spawn it.
            landscape.id = id;
            return landscape;
        }

        private List<Landscape> GetAllLandscapes()
        {
            // Includes inactive holders and inactive children, so pieces of hidden boxes are found
            // too; null holders are skipped.
            return landscapeHolders.Where(x => x != null)
                .SelectMany(x => x.GetComponentsInChildren<Landscape>(true)).ToList();
        }

        public bool HasLandscapeByID(int id)
        {
            return GetAllLandscapes().Any(x => x.id == id);
        }

        /// <summary>
        /// A new list each call, so callers may add to it.
        /// </summary>
        public List<Landscape> GetLandscapesByID(int id)
        {
            return GetAllLandscapes().Where(x => x.id == id).ToList();
        }

        public List<Landscape> GetLandscapesOfActiveBox()
        {
            var boxIndex = GetActiveBoxIndex();
            if (boxIndex < 0) return new List<Landscape>();

            // The true flag also counts the pieces while their holder is hidden.
            return landscapeHolders[boxIndex].GetComponentsInChildren<Landscape>(true).ToList();
        }

        public int GetLandscapeCountOfActiveBox()
        {
            return GetLandscapesOfActiveBox().Count;
        }

        /// <summary>
        /// Closing the editor counts as saving the layout.
        /// </summary>
        private void OnUILandscapeClose(IMessage message)
        {
            // Only a non-empty box earns the first-save achievement; the count check runs either
            // way.
            if (GetLandscapeCountOfActiveBox() > 0)
            {
                SteamAchievements.Instance.FirstTimeSaveLandscape();
            }

            SteamAchievements.Instance.CheckLandscapeCountOfActiveBox();
        }

        #endregion

        #region 皮肤

        private List<int> GetUnlockedIndexes(SkinType skinType)
        {
            switch (skinType)
            {
                // These are the live fields, so UnlockArchiveRewardSkins adds to them in place.
                case SkinType.Ground: return unlockedGroundSkinIndexes;
                case SkinType.Water: return unlockedWaterSkinIndexes;
                case SkinType.Wallpaper: return unlockedWallpaperSkinIndexes;
                // SkinType.All, and any value not listed, throws here.
                default: throw new ArgumentOutOfRangeException(nameof(skinType), skinType, null);
            }
        }

        private List<int> GetBoxSkins(SkinType skinType)
        {
            switch (skinType)
            {
                case SkinType.Ground: return groundSkins;
                case SkinType.Water: return waterSkins;
                case SkinType.Wallpaper: return wallpaperSkins;
                default: throw new ArgumentOutOfRangeException(nameof(skinType), skinType, null);
            }
        }

        private List<MaterialConfig> GetUnlockedMaterials(SkinType skinType)
        {
            var unlocked = GetUnlockedIndexes(skinType);
            // Example: with unlocked ground indices {0, 2}, only ground rows with skinIndex 0 or 2
            // are returned, in CSV order.
            return materialConfigs.Where(x => x.skinType == skinType && unlocked.Contains(x.skinIndex)).ToList();
        }

        public List<MaterialConfig> GetUnlockedGroundMaterials()
        {
            return GetUnlockedMaterials(SkinType.Ground);
        }

        public List<MaterialConfig> GetUnlockedWaterMaterials()
        {
            return GetUnlockedMaterials(SkinType.Water);
        }

        public List<MaterialConfig> GetUnlockedWallpaperMaterials()
        {
            return GetUnlockedMaterials(SkinType.Wallpaper);
        }

        /// <summary>
        /// Unlocks every skin rewarded by this archive entry; calling it again unlocks nothing new
        /// but still returns the configs.
        /// </summary>
        public List<MaterialConfig> UnlockArchiveRewardSkins(int archiveId)
        {
            // Rows typed All are left out, because GetUnlockedIndexes has no list for them and
            // would throw.
            var configs = materialConfigs.Where(x => x.unlockID == archiveId && x.skinType != SkinType.All).ToList();
            foreach (var config in configs)
            {
                var unlocked = GetUnlockedIndexes(config.skinType);
                if (!unlocked.Contains(config.skinIndex))
                {
                    unlocked.Add(config.skinIndex);
                }
            }

            return configs;
        }

        /// <summary>
        /// Skin index per box; boxes never changed use skin 0.
        /// </summary>
        private int GetSkinOfBox(SkinType skinType, int boxIndex)
        {
            var skins = GetBoxSkins(skinType);
            // Example: with groundSkins {1, 3}, box 1 gives 3, and box 4 or box -1 gives 0.
            return boxIndex >= 0 && boxIndex < skins.Count ? skins[boxIndex] : 0;
        }

        private int GetSkinOfActiveBox(SkinType skinType)
        {
            var boxIndex = GetActiveBoxIndex();
            // -1 marks no active box and is distinct from skin 0.
            return boxIndex < 0 ? -1 : GetSkinOfBox(skinType, boxIndex);
        }

        public int GetGroundTypeOfActiveBox()
        {
            return GetSkinOfActiveBox(SkinType.Ground);
        }

        public int GetWaterTypeOfActiveBox()
        {
            return GetSkinOfActiveBox(SkinType.Water);
        }

        public int GetWallpaperTypeOfActiveBox()
        {
            return GetSkinOfActiveBox(SkinType.Wallpaper);
        }

        public void ChangeSkin(SkinType skinType, int skinIndex)
        {
            var boxIndex = GetActiveBoxIndex();
            var skins = GetBoxSkins(skinType);
            // Pads the list with skin 0 up to the active box; for box 2 an empty list becomes {0,
            // 0, skinIndex}.
            while (skins.Count <= boxIndex)
            {
                skins.Add(0);
            }

            skins[boxIndex] = skinIndex;
            ApplySkin(skinType, boxIndex);
            DataManager.instance.isLandscapeSkinChanged = true;
        }

        private void ApplySkin(SkinType skinType, int boxIndex)
        {
            // The renderer set is chosen by box. Any type other than Ground or Water lands on the
            // wallpaper renderer.
            var renderers = boxSkinRenderers[boxIndex];
            var spriteRenderer = skinType == SkinType.Ground ? renderers.ground :
                skinType == SkinType.Water ? renderers.water : renderers.wallpaper;
            var skinIndex = GetSkinOfBox(skinType, boxIndex);
            // The first CSV row matching type and index wins. With no match, or with a missing
            // renderer or material, the renderer keeps its current material.
            var config = materialConfigs.Find(x => x.skinType == skinType && x.skinIndex == skinIndex);
            if (spriteRenderer != null && config != null && config.material != null)
            {
                spriteRenderer.material = config.material;
            }
        }

        #endregion

        #region 存档

        public SaveData GetSaveData()
        {
            // The skin lists are copied, so later changes do not alter the snapshot.
            var data = new SaveData
            {
                groundSkins = new List<int>(groundSkins),
                waterSkins = new List<int>(waterSkins),
                wallpaperSkins = new List<int>(wallpaperSkins),
            };

            for (var boxIndex = 0; boxIndex < landscapeHolders.Count; boxIndex++)
            {
                // Each piece is saved with its holder's index as boxIndex, so holder order must
                // match box order when loading.
                if (landscapeHolders[boxIndex] == null) continue;

                foreach (var landscape in landscapeHolders[boxIndex].GetComponentsInChildren<Landscape>(true))
                {
                    // Local transform values are read, matching how LoadSaveData writes them back;
                    // localEulerAngles gives z from 0 to 360, which reloads to the same rotation.
                    var landscapeTransform = landscape.transform;
                    var sortingGroup = landscape.GetComponent<SortingGroup>();
                    data.landscapes.Add(new PlacedLandscape
                    {
                        boxIndex = boxIndex,
                        id = landscape.id,
                        x = landscapeTransform.localPosition.x,
                        y = landscapeTransform.localPosition.y,
                        z = landscapeTransform.localPosition.z,
                        scaleX = landscapeTransform.localScale.x,
                        scaleY = landscapeTransform.localScale.y,
                        rotationZ = landscapeTransform.localEulerAngles.z,
                        sortingLayerName = sortingGroup != null ? sortingGroup.sortingLayerName : null,
                        sortingOrder = sortingGroup != null ? sortingGroup.sortingOrder : 0,
                        skinIndex = landscape.currentSkinIndex,
                    });
                }
            }

            return data;
        }

        /// <summary>
        /// Replaces every placed piece. Old pieces are detached first, so lookups in the same frame
        /// no longer see them while their Destroy is pending.
        /// </summary>
        public void LoadSaveData(SaveData data)
        {
            // GetAllLandscapes builds a full list before the loop, so reparenting inside the loop
            // does not disturb the iteration.
            foreach (var landscape in GetAllLandscapes())
            {
                landscape.transform.SetParent(null);
                Destroy(landscape.gameObject);
            }

            foreach (var placed in data.landscapes)
            {
                // Transform and skin are set after spawning, replacing the prefab's values and the
                // skin that Awake showed.
                var landscape = SpawnLandscape(placed.id, placed.boxIndex);
                landscape.transform.localPosition = new Vector3(placed.x, placed.y, placed.z);
                landscape.transform.localScale = new Vector3(placed.scaleX, placed.scaleY, 1f);
                landscape.transform.localEulerAngles = new Vector3(0f, 0f, placed.rotationZ);
                landscape.ChangeSkin(placed.skinIndex);

                var sortingGroup = landscape.GetComponent<SortingGroup>();
                // A null or empty saved layer keeps the prefab's sorting layer and order.
                if (sortingGroup != null && !string.IsNullOrEmpty(placed.sortingLayerName))
                {
                    sortingGroup.sortingLayerName = placed.sortingLayerName;
                    sortingGroup.sortingOrder = placed.sortingOrder;
                }
            }

            // Null lists in the data become empty, which makes every box use skin 0.
            groundSkins = new List<int>(data.groundSkins ?? new List<int>());
            waterSkins = new List<int>(data.waterSkins ?? new List<int>());
            wallpaperSkins = new List<int>(data.wallpaperSkins ?? new List<int>());
            // Skins are reapplied for every renderer set, including boxes with no stored choice,
            // which fall back to skin 0.
            for (var boxIndex = 0; boxIndex < boxSkinRenderers.Count; boxIndex++)
            {
                ApplySkin(SkinType.Ground, boxIndex);
                ApplySkin(SkinType.Water, boxIndex);
                ApplySkin(SkinType.Wallpaper, boxIndex);
            }
        }

        #endregion
    }
}
