/*
 * Tracks one store item's id, owned count and experience, and unlocks skins as experience passes
 * each threshold in skinExpList. Init reads the id from the GameObject name, loads the thresholds
 * from LandscapeDatabase and starts LateInit. LateInit waits until the title screen closes plus
 * one second. It then adds the elapsed time as experience and, if a new skin unlocked, switches
 * every matching landscape to the newest unlocked skin.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ootii.Geometry;
using UnityEngine;
using UnityEngine.Rendering;

namespace Calletix
{
    public class LandscapeStoreData : MonoBehaviour
    {
        public int id;
        public int number;
        public int purchasedCount;
        
        public float exp;
        
        public List<float> skinExpList;
        
        /// <summary>
        /// The GameObject must be named with the numeric id; if parsing fails, id keeps its old
        /// value and that value is used for the lookup.
        /// </summary>
        public void Init(long timePassed)
        {
            if (int.TryParse(gameObject.name, out var realID))
            {
                id = realID;
            }
            else
            {
                Debug.LogError($"LandscapeStoreData ID not found: {gameObject.name}");
            }

            var landscapeObject = LandscapeDatabase.instance.GetLandscapeObjectByID(id);
            if (landscapeObject != null)
            {
                skinExpList = landscapeObject.skinExpList;
            }
            else
            {
                Debug.LogError($"LandscapeStoreData LandscapeObject not found: {id}");
            }
            
            StartCoroutine(LateInit(timePassed));
        }

        private IEnumerator LateInit(long timePassed)
        {
            while (UIManager.instance.IsTitleActive())
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            var landscapes = LandscapeManager.instance.GetLandscapesByID(id);

            // For id 201, matching DefaultLandscape components under BaseManager are added to the
            // list, and any that do not match are logged as errors.
            if (id == 201)
            {
                var defaultLandscapes = BaseManager.instance.GetComponentsInChildren<DefaultLandscape>(false);

                foreach (var defaultLandscape in defaultLandscapes)
                {
                    if (defaultLandscape.landscape != null && defaultLandscape.landscape.id == id)
                    {
                        landscapes.Add(defaultLandscape.landscape);
                        Debug.Log($"DefaultLandscape found: {defaultLandscape.landscape.id}");
                    }
                    else
                    {
                        var otherId = defaultLandscape.landscape != null ? defaultLandscape.landscape.id.ToString() : "null";
                        Debug.LogError($"DefaultLandscape not found: {otherId}");
                    }
                }
            }
            
            // AddExp runs only when at least one landscape exists, so with no landscape the
            // elapsed time is not stored as experience.
            if (landscapes.Count > 0 && AddExp(timePassed))
            {
                foreach (var landscape in landscapes)
                {
                    landscape.ChangeSkin(GetUnlockedCount() - 1);
                }
            }
        }

        public int GetSkinExpListCount()
        {
            return skinExpList.Count;
        }

        /// <summary>
        /// Counts thresholds that exp has reached, in any order; for example, with thresholds [0,
        /// 100, 300] and exp 150 the result is 2.
        /// </summary>
        public int GetUnlockedCount()
        {
            return skinExpList.Count(skinExp => exp >= skinExp);
        }

        /// <summary>
        /// Returns the threshold at the index equal to the unlocked count, or -1 once that index
        /// passes the list end.
        /// </summary>
        private float GetNextLevelExp()
        {
            var level = GetUnlockedCount();
            
            if (level < skinExpList.Count)
            {
                return skinExpList[level];
            }

            return -1;
        }

        /// <summary>
        /// Unlocks at most one skin per call. With thresholds [0, 100, 300], exp 50 and 500 passed
        /// in, the next threshold is 100. So exp becomes 100.1, the method returns true and
        /// LateInit switches to skin 1. If the next threshold is not reached, the time is added and
        /// the method returns false.
        /// </summary>
        private bool AddExp(float timePassed)
        {
            if (Mathf.Approximately(GetNextLevelExp(), -1))
            {
                return false;
            }

            if (exp + timePassed >= GetNextLevelExp())
            {
                exp = GetNextLevelExp() + 0.1f;
                
                return true;
            }

            exp += timePassed;

            return false;
        }

        public bool IsAllSkinsUnlocked()
        {
            return GetUnlockedCount() >= skinExpList.Count;
        }

        public bool IsPlant()
        {
            var landscapeObject = GetLandscapeObject();
            return landscapeObject != null && landscapeObject.isPlant;
        }

        private LandscapeObject GetLandscapeObject()
        {
            var landscapeObject = LandscapeDatabase.instance.GetLandscapeObjectByID(id);

            if (landscapeObject == null)
            {
                Debug.LogError($"[LandscapeStoreData] LandscapeObject not found for ID: {id}");
            }

            return landscapeObject;
        }

        public bool HasLandscape()
        {
            // Counts as owned when the manager has a landscape with this id or the stored number
            // is positive.
            return LandscapeManager.instance.HasLandscapeByID(id) || number > 0;
        }
    }
}
