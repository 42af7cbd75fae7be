/*
 * Serializable data for one decoration skin: material, icon, display name, skin index and type,
 * plus an unlockID used with CSV data.
 */
using System;
using UnityEngine;

namespace Calletix
{
    // 存储装饰品的数据
    [Serializable]
    public class MaterialConfig
    {
        public Material material;
        public Sprite icon;
        public string itemName;
        public int skinIndex;
        public SkinType skinType;

        // CSV 用到的参数
        public int unlockID;
    }
}
