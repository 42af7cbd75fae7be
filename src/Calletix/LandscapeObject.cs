using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 造景物目录条目：商店、仓库和造景面板共用的数据，从 Resources/Landscapes.json 读入。
    /// The icon and the prefab are looked up by their Resources paths when the catalogue loads.
    /// </summary>
    [Serializable]
    public class LandscapeObject
    {
        public int id;
        // 本地化 key
        public string itemName;
        public string iconPath;
        [JsonIgnore] public Sprite icon;
        public double basicPrice;
        public LandscapeSizeLevel sizeLevel = LandscapeSizeLevel.S;
        public bool isLighting;
        public bool hasTreePath;
        public List<LandscapeType> landscapeTypeList = new List<LandscapeType>();
        // 皮肤解锁所需经验，第一项一般为0（默认皮肤）
        public List<float> skinExpList = new List<float>();
        public bool isPlant;
        // false: 不在商店出售（默认底座造景、demo奖励）
        public bool isInShop = true;
        public string prefabPath;
        [JsonIgnore] private GameObject prefab;

        /// <summary>
        /// The prefab is loaded again when it was not registered yet at catalogue load.
        /// </summary>
        public GameObject GetPrefab()
        {
            if (prefab == null && !string.IsNullOrEmpty(prefabPath))
            {
                prefab = Resources.Load<GameObject>(prefabPath);
            }

            return prefab;
        }
    }
}
