using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Everything the archive info panel shows for one colour of one creature; built by
    /// ArchivedIdleData.GetUIArchiveItemConfigList.
    /// </summary>
    public class UIArchiveItemConfig
    {
        public ColorType colorType;
        public string itemName;
        public Sprite sprite;           // 成虫图片
        public bool isSingleColor;
        public bool isSingingInsect;
        public bool isLightingInsect;
        public bool hasPupa;
        public ArchivedIdleColorData archivedIdleColorData;
        public string scienceName;
        public CreatureType creatureType;
        public int level;
        public string description;      // 本地化Key
        public string recorder;         // 本地化Key
        public string wikiLink;
        public Sprite eggSprite;
        public Sprite childSprite;
        public Sprite pupaSprite;       // 无蛹期时为null

        /// <summary>
        /// 生物类型的翻译, same "Enum_" term pattern as the side-effect types.
        /// </summary>
        public string GetCreatureTypeTranslation()
        {
            return LocHelper.GetTranslation("Enum_" + creatureType);
        }
    }
}
