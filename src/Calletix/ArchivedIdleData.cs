/*
 * Keeps per-species archive records for the idle collection: how many of each colour variant have
 * been raised, the longest length seen, whether a mutated one appeared, and whether the reward was
 * collected. ArchivedIdleData.Create builds a GameObject holding one ArchivedIdleData, and
 * Initialize sizes its list of ArchivedIdleColorData entries: one entry for a single-colour
 * species, or one per ColorType value. Colour-specific calls turn a ColorType into a list index
 * and pass the work to that entry. The dirty flags stay set until a Reset call clears them, and
 * they feed the red-dot check. GetUIArchiveItemConfigList joins these records with IdleDatabase
 * entries to build UI rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.ootii.Messages;


namespace Calletix
{

    
    /// <summary>
    /// Record for one colour variant. Counts and flags only grow through UpdateData and go back to
    /// their defaults only through ResetData.
    /// </summary>
    [System.Serializable]
    public class ArchivedIdleColorData
    {
        public int count;
        public float maxLength;

        public bool hasBeenRaised;
        /// <summary>
        /// Each dirty flag is set by UpdateData and stays true until its matching Reset method
        /// runs, so a reader can tell which values changed since it last cleared them.
        /// </summary>
        public bool isHasBeenRaisedDirty;
        public bool isCountDirty;
        public bool isMaxLengthDirty;

        /// <summary>
        /// Sticky: once any raised creature was mutated this stays true, and only ResetData clears
        /// it.
        /// </summary>
        public bool isMutated;
        
        public ArchivedIdleColorData()
        {
            count = 0;
            maxLength = 0;

            hasBeenRaised = false;
            isHasBeenRaisedDirty = false;
            isCountDirty = false;
            isMaxLengthDirty = false;
            
            isMutated = false;
        }

        // update the data
        public void UpdateData(float length, IdleObject idleObject)
        {
            count += 1;
            isCountDirty = true;

            // The unlock message goes out only on the first raise after construction or ResetData.
            // Later calls skip it because hasBeenRaised stays true.
            if (!hasBeenRaised)
            {
                hasBeenRaised = true;
                isHasBeenRaisedDirty = true;

                // 红点消息
                MessageDispatcher.SendMessageData("OnIdleArchiveUnlocked", idleObject, 0f);

            }


            // Keeps the longest length seen. Lengths 3.2 then 2.5 leave maxLength at 3.2 with
            // count 2. Because it starts at 0, a length of zero or less is never stored.
            if (length > maxLength)
            {
                maxLength = length;
                isMaxLengthDirty = true;
            }

            if (idleObject.isMutated)
            {
                isMutated = true;
            }
        }

        // reset the dirty flags
        public void ResetHasBeenRaisedDirty()
        {
            isHasBeenRaisedDirty = false;
        }

        public void ResetCountDirty()
        {
            isCountDirty = false;
        }

        public void ResetMaxLengthDirty()
        {
            isMaxLengthDirty = false;
        }

        public void ResetData()
        {
            count = 0;
            maxLength = 0;
            hasBeenRaised = false;
            isHasBeenRaisedDirty = false;
            isCountDirty = false;
            isMaxLengthDirty = false;
            isMutated = false;
        }
    }

    /// <summary>
    /// Per-species archive entry. colorDataList is null until Initialize runs, so instances should
    /// come from Create.
    /// </summary>
    public class ArchivedIdleData : MonoBehaviour
    {
        
        // idle id
        public int id;
        public bool isSingleColor;
        
        // data for each color type
        public List<ArchivedIdleColorData> colorDataList;
        
        
        // whether the reward has been collected
        public bool isRewardCollected;

        public static ArchivedIdleData Create(IdleObject idleObject)
        {
            GameObject gameObject = new GameObject("ArchivedIdleData");
            ArchivedIdleData archivedIdleData = gameObject.AddComponent<ArchivedIdleData>();
            
            archivedIdleData.Initialize(idleObject);
            
            return archivedIdleData;
        }

        void Initialize(IdleObject idleObject)
        {
            id = idleObject.id;
            isSingleColor = idleObject.isSingleColor;
            colorDataList = new List<ArchivedIdleColorData>();

            if (isSingleColor)
            {
                colorDataList.Add(new ArchivedIdleColorData());
            } else
            {
                // 根据 ColorType 枚举的总个数初始化 colorDataList
                int colorTypeCount = System.Enum.GetValues(typeof(ColorType)).Length;
                // Index i holds the data for (ColorType)i. GetColorData relies on this order.
                for (int i = 0; i < colorTypeCount; i++)
                {
                    colorDataList.Add(new ArchivedIdleColorData());
                }
            }
        }

        ArchivedIdleColorData GetColorData(ColorType colorType)
        {
            // A ColorType past the list end logs an error and gives null. For example, on a
            // single-colour species the list has one entry, so any colour whose value is 1 or more
            // is rejected, and the callers below then do nothing.
            int colorIndex = (int)colorType;
            if (colorIndex < 0 || colorIndex >= colorDataList.Count)
            {
                Debug.LogError($"#Archive# ColorType {colorType} is out of range! ID: {id}");
                return null;
            }

            return colorDataList[colorIndex];
        }

        // 新：更新某个颜色的数据
        public void UpdateData(ColorType colorType, float length, IdleObject idleObject)
        {
            ArchivedIdleColorData colorData = GetColorData(colorType);
            if (colorData == null)
            {
                return;
            }
            
            colorData.UpdateData(length, idleObject);
        }

        // 新：重置指定颜色的 CountDirty
        public void ResetCountDirty(ColorType colorType)
        {
            ArchivedIdleColorData colorData = GetColorData(colorType);
            if (colorData == null)
            {
                return;
            }
            
            colorData.ResetCountDirty();
        }

        // 新：重置指定颜色的 MaxLengthDirty
        public void ResetMaxLengthDirty(ColorType colorType)
        {
            ArchivedIdleColorData colorData = GetColorData(colorType);
            if (colorData == null)
            {
                return;
            }
            
            colorData.ResetMaxLengthDirty();
        }

        // 新：重置指定颜色的数据
        public void ResetData(ColorType colorType)
        {
            ArchivedIdleColorData colorData = GetColorData(colorType);
            if (colorData == null)
            {
                return;
            }
            
            colorData.ResetData();
        }
        
        // New：所有类型绿生物是否被发现
        public bool AllHasBeenRaised()
        {
            return colorDataList.All(data => data.hasBeenRaised);
        }
        
        // New：是否有类型绿生物被发现了
        bool AnyHasBeenRaisedDirty()
        {
            return colorDataList.Any(data => data.isHasBeenRaisedDirty);
        }

        // New：是否展示红点
        public bool HasRedDot()
        {
            // A red dot shows while every colour has been raised and the reward is still
            // uncollected. Otherwise it shows only if some colour still has its raised-dirty flag
            // set.
            if (AllHasBeenRaised() && !isRewardCollected)
            {
                return true;
            }
            return AnyHasBeenRaisedDirty();
        }
        
        // New：找到colorDataList count最大的元素
        public int GetMaxCount()
        {
            // LINQ Max throws on an empty sequence.
            return colorDataList.Max(data => data.count);
        }
        
        // new: 找到2个颜色中count最大的colorData的下标
        public int GetMaxCountIndex()
        {
            // FindIndex returns the first match, so with counts [2, 5, 5] the result is 1.
            return colorDataList.FindIndex(data => data.count == GetMaxCount());
        }
        
        // new: return UIArchiveItemConfig list
        public List<UIArchiveItemConfig> GetUIArchiveItemConfigList()
        {
            List<UIArchiveItemConfig> uiArchiveItemConfigList = new List<UIArchiveItemConfig>();
            // Reads the species again from the database by id rather than using the object passed
            // to Initialize.
            IdleObject idleObject = IdleDatabase.instance.GetIdleObjectById(id);
            if (idleObject == null)
            {
                Debug.LogError($"#Archive# IdleObject {id} is not found!");
                return uiArchiveItemConfigList;
            }
            
            // Single-colour species give one row. Otherwise there is one row per stored colour
            // entry.
            int count = idleObject.isSingleColor ? 1 : colorDataList.Count;
            for (int colorIndex = 0; colorIndex < count; colorIndex++)
            {
                ColorType colorType = (ColorType)colorIndex;
                // A colour missing any of its per-colour text entries is skipped with an error, so
                // the returned list can be shorter than count. Each row's colorType still names
                // its colour.
                if (idleObject.scientificNames == null || 
                    idleObject.scientificNames.Count <= colorIndex || 
                    idleObject.archiveDescriptions == null ||
                    idleObject.archiveDescriptions.Count <= colorIndex ||
                    idleObject.recorders == null ||
                    idleObject.recorders.Count <= colorIndex ||
                    idleObject.wikiLinks == null ||
                    idleObject.wikiLinks.Count <= colorIndex)
                {
                    Debug.LogError($"#Archive# Array index out of range for ColorType {colorType} with ID: {id}");
                    continue;
                }
                
                var multiColorData = new UIArchiveItemConfig()
                {
                    colorType = colorType,
                    itemName = idleObject.GetBioName(colorType),
                    sprite = idleObject.icons[colorIndex],
                    isSingleColor = idleObject.isSingleColor,
                    isSingingInsect = idleObject.isSingingInsect,
                    isLightingInsect = idleObject.IsLightingByColor(colorType),
                    hasPupa = idleObject.HasPupaStage(),
                    archivedIdleColorData = colorDataList[colorIndex],
                    scienceName = idleObject.scientificNames[colorIndex],
                    creatureType = idleObject.creatureType,
                    level = idleObject.level,
                    description = idleObject.archiveDescriptions[colorIndex],
                    recorder = idleObject.recorders[colorIndex],
                    wikiLink = idleObject.wikiLinks[colorIndex]
                };
        
                // Egg, child and pupa icons come from the entries whose ids are 3, 2 and 1 below
                // this id.
                IdleObject eggIdleObject = IdleDatabase.instance.GetIdleObjectById(id - 3);
                if (eggIdleObject != null)
                {
                    multiColorData.eggSprite = eggIdleObject.icon;
                } else
                {
                    Debug.LogError($"#Archive# Egg IdleObject {id - 3} is not found!");
                }
                
                IdleObject childIdleObject = IdleDatabase.instance.GetIdleObjectById(id - 2);
                if (childIdleObject != null)
                {
                    multiColorData.childSprite = childIdleObject.icon;
                } else
                {
                    Debug.LogError($"#Archive# Child IdleObject {id - 2} is not found!");
                }
                    
                IdleObject pupaIdleObject = IdleDatabase.instance.GetIdleObjectById(id - 1);
                if (pupaIdleObject != null)
                {
                    multiColorData.pupaSprite = pupaIdleObject.icon;
                } else
                {
                    // A missing pupa entry is not logged, unlike a missing egg or child. The
                    // sprite is left null.
                    multiColorData.pupaSprite = null;
                }
                
                uiArchiveItemConfigList.Add(multiColorData);
            }

            return uiArchiveItemConfigList;
        }
    }
}
