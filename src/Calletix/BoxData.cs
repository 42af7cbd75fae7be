/*
 * Treats this object's child transforms as the contents of a box that has a name, an unlock flag
 * and a capacity. Every count walks the children again on each call. GetCount skips children
 * tagged "Guide", while GetIdleObjects keeps any child with an IdleObject component, guide or not,
 * and the id and creature-type tallies build on that list. The two achievement checks count
 * distinct colored ids among lighting or singing objects and hand off to SteamAchievements at
 * seven or more.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Calletix
{
    public class BoxData: MonoBehaviour
    {
        [Tooltip("生态箱名称")]
        public string boxName;
        [Tooltip("是否已解锁")]
        public bool isUnlocked;
        [Tooltip("容量")]
        public int capacity;

        public bool IsFull()
        {
            // Full once the non-guide count reaches capacity, so capacity 5 with 5 non-guide
            // children is full.
            return GetCount() >= capacity;
        }

        public bool IsFullByCard()
        {
            // Uses a strict greater-than: capacity 5, 3 children and a cardInsectCount of 2 make
            // 5, which is not full because the card insects fit exactly.
            return GetCount() + RM.instance.cardInsectCount> capacity;
        }

        public int GetCount()
        {
            int sum = 0;
            foreach (Transform child in transform)
            {
                // Guide-tagged children take no space, so a guide never counts toward capacity.
                if(!child.CompareTag("Guide")){
                    sum++;
                }
            }
            return sum;
        }

        public List<IdleObject> GetIdleObjects()
        {
            List<IdleObject> idleObjects = new List<IdleObject>();
            // Unlike GetCount, this includes Guide children; a child without IdleObject is skipped.
            foreach (Transform child in transform)
            {
                var idleObject = child.GetComponent<IdleObject>();
                if (idleObject != null)
                {
                    idleObjects.Add(idleObject);
                }
            }
            return idleObjects;
        }

        public void IncreaseCapacity(int amount)
        {
            // A zero or negative amount only logs an error and leaves capacity unchanged.
            if (amount > 0)
            {
                capacity += amount;
            }
            else
            {
                Debug.LogError("Amount must be greater than 0.");
            }
        }
        public int GetIdleObjectCount(int id)
        {
            int sum = 0;
            // GetIdleObjects leaves out a child without an IdleObject.
            foreach (IdleObject idleObject in GetIdleObjects())
            {
                if (idleObject.id == id)
                {
                    sum++;
                }
            }
            return sum;
        }
        /// <summary>
        /// Unique ids of the children that carry an IdleObject, the guide's included.
        /// </summary>
        public int CountUniqueIDs()
        {
            HashSet<int> uniqueIDs = new HashSet<int>();
            foreach (IdleObject idleObject in GetIdleObjects())
            {
                // Duplicate ids collapse, so two objects with id 4 and one with id 9 give 2.
                uniqueIDs.Add(idleObject.id);
            }
            return uniqueIDs.Count;
        }

        /// <summary>
        /// 统计指定 creatureType 的 ID 计数（去重）。
        /// </summary>
        public int CountUniqueIDsByCreatureType(CreatureType type)
        {
            HashSet<int> uniqueIDs = new HashSet<int>();
            foreach (IdleObject idleObject in GetIdleObjects())
            {
                // Only ids of the requested type are added, and a repeated id among them counts
                // once.
                if (idleObject.creatureType == type)
                {
                    uniqueIDs.Add(idleObject.id);
                }
            }
            return uniqueIDs.Count;
        }

        public List<IdleObject> GetIdleObjectsById(int id)
        {
            // Builds a new list on each call, in child order.
            return GetIdleObjects().Where(x => x != null && x.id == id).ToList();
        }

        /// <summary>
        /// Count all unique lighting-insect species currently in this box.
        /// Unlocks Steam achievement 33 when >= 7.
        /// </summary>
        public void CheckLightingInsect()
        {
            // Skips the scan once achievement "33" is held, and it counts only at night, so the
            // same box fails this check by day.
            if (SteamAchievements.GetAchievement("33")) return;
            if (!LightManager.instance.IsNight()) return;
            // Distinct on the colored id makes two lit objects that share a colored id count once,
            // so seven different ones are needed.
            var lightingCount = GetIdleObjects()
                .Where(x => x != null && x.GetIsLighting())
                .Select(x => x.GetColoredID())
                .Distinct()
                .Count();
            if (lightingCount >= 7)
            {
                SteamAchievements.Instance.CheckLightingInsect();
                Debug.Log("[SteamAchievements] CheckLightingInsect: " + lightingCount + " unique lighting insects found.");
            }
        }

        /// <summary>
        /// Count all unique singing-insect species currently in this box.
        /// Unlocks Steam achievement 34 when >= 7.
        /// </summary>
        public void CheckSingingInsect()
        {
            if (SteamAchievements.GetAchievement("34")) return;
            // Unlike the lighting check, this one has no night condition.
            var singingCount = GetIdleObjects()
                .Where(x => x != null && x.isSingingInsect)
                .Select(x => x.GetColoredID())
                .Distinct()
                .Count();
            if (singingCount >= 7)
            {
                SteamAchievements.Instance.CheckSingingInsect();
                Debug.Log("[SteamAchievements] CheckSingingInsect: " + singingCount + " unique singing insects found.");
            }
        }
    }
}
