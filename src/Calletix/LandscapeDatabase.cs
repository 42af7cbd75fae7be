/*
 * Keeps one landscape catalogue alive as a singleton. The first instance keeps itself and destroys
 * the game objects of later duplicates. It parses a JSON TextAsset into LandscapeObject entries
 * and resolves each entry's icon sprite and prefab from Resources paths. The lookups then read
 * that list by id, by size level or by the shop flag.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 造景物目录。Loads every LandscapeObject from a JSON TextAsset under Resources in Awake, so
    /// the catalogue is ready before other managers read it.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class LandscapeDatabase : MonoBehaviour
    {
        public static LandscapeDatabase instance;

        /// <summary>
        /// Resources path without an extension; Resources.Load looks up the TextAsset by this name.
        /// </summary>
        [SerializeField] private string dataPath = "Landscapes";

        public List<LandscapeObject> landscapeObjects = new List<LandscapeObject>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                // Returning here keeps the duplicate from loading, so the kept instance's list is
                // not rebuilt.
                return;
            }

            Load();
        }

        private void Load()
        {
            var textAsset = Resources.Load<TextAsset>(dataPath);
            if (textAsset == null)
            {
                Debug.LogError($"[LandscapeDatabase] Data not found: {dataPath}");
                return;
            }

            // A JSON null becomes an empty list, so later Find and Where calls still have a list
            // to read.
            landscapeObjects = JsonConvert.DeserializeObject<List<LandscapeObject>>(textAsset.text) ?? new List<LandscapeObject>();
            foreach (var landscapeObject in landscapeObjects)
            {
                if (!string.IsNullOrEmpty(landscapeObject.iconPath))
                {
                    landscapeObject.icon = Resources.Load<Sprite>(landscapeObject.iconPath);
                }

                // Called only to cache the prefab now; the returned object is not used here.
                landscapeObject.GetPrefab();
            }
        }

        public LandscapeObject GetLandscapeObjectByID(int id)
        {
            // Find returns null when no entry has this id, and the first match when ids repeat.
            return landscapeObjects.Find(x => x.id == id);
        }

        public List<LandscapeObject> GetLandscapeObjectBySize(LandscapeSizeLevel sizeLevel)
        {
            if (sizeLevel == LandscapeSizeLevel.All)
            {
                // A copy, so callers can change the result without touching the catalogue.
                return new List<LandscapeObject>(landscapeObjects);
            }

            return landscapeObjects.Where(x => x.sizeLevel == sizeLevel).ToList();
        }

        /// <summary>
        /// 商店可出售的造景物
        /// </summary>
        public List<LandscapeObject> GetShopLandscapeObjects()
        {
            return landscapeObjects.Where(x => x.isInShop).ToList();
        }
    }
}
