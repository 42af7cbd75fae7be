/*
 * Unlocks Steam achievements through the Steamworks SteamUserStats API, using a numeric code that
 * gets the prefix "ACHIEVEMENT_" to form the Steam name. Game code calls the public event and
 * Check methods on the shared Instance when something happens. A coroutine started in Start reruns
 * four state-based checks every 100 seconds. Every unlock goes through SetAchievement, which does
 * nothing when Steam is not initialized and skips codes Steam already reports as achieved. The
 * tiered Check methods test each threshold on its own, so one call can unlock several tiers at
 * once.
 */
using System.Collections;
using ScrollsBlowingProCalletix;
using Steamworks;
using UnityEngine;

namespace Calletix
{
    public class SteamAchievements : MonoBehaviour
    {
        /// <summary>
        /// Static handle to the first instance whose Awake ran. Callers reach the achievement
        /// methods through it.
        /// </summary>
        public static SteamAchievements Instance;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                // Destroys the whole duplicate GameObject, not only this component, so only the
                // first instance keeps running the check loop.
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            StartCoroutine(CheckLoop());
        }

        private IEnumerator CheckLoop()
        {
            while (true)
            {
                // The wait comes before the checks, so the first run happens 100 seconds after
                // Start rather than at once. The loop has no exit and ends only when Unity stops
                // the coroutine, for example when this object is disabled or destroyed.
                yield return new WaitForSeconds(100f);
                RunAllChecks();
            }
        }

        private void RunAllChecks()
        {
            Debug.Log("[SteamAchievements] Running all checks...");
            CheckUnlockAllMateBoxes();
            CheckEfficientFeeding();
            CheckBuyAllBoxTypes();
            CheckBuyAllEcoBoxes();
        }

        public static void SetAchievement(string achievementCode)
        {
            if (!SteamManager.Initialized) return;
            // Skipping achievements that are already unlocked means SetAchievement and StoreStats
            // are only called for new ones. A failed lookup counts as not achieved, so the set is
            // still attempted in that case.
            if (GetAchievement(achievementCode)) return;
            SteamUserStats.SetAchievement("ACHIEVEMENT_" + achievementCode);
            // StoreStats sends the change to Steam right after each unlock, so an unlock does not
            // wait for some later store call.
            SteamUserStats.StoreStats();
            Debug.Log($"[SteamAchievements] SetAchievement: {achievementCode}");
        }

        public static void ResetAllStats()
        {
            if (!SteamManager.Initialized) return;
            // The true argument asks Steam to clear achievements as well as stats.
            SteamUserStats.ResetAllStats(true);
            Debug.Log("[SteamAchievements] ResetAllStats");
        }

        public static bool GetAchievement(string achievementCode)
        {
            if (!SteamManager.Initialized) return false;
            bool is_achieved;
            // Returns true only when the lookup call succeeds and the achieved flag is set. An
            // unknown achievement name therefore reads as false.
            return SteamUserStats.GetAchievement("ACHIEVEMENT_" + achievementCode, out is_achieved) && is_achieved;
        }

        public void OnGameStart()
        {
            SetAchievement("1");
        }

        /// <summary>
        /// The tiers are separate ifs, not else-ifs, so each threshold the income passes is set. An
        /// income of 2,000,000 passes 10, 1000 and 100000, so codes 2, 3 and 4 are set, but not 5,
        /// which needs 10000000.
        /// </summary>
        public void CheckIncome(double incomePerDay)
        {
            if (incomePerDay >= 10)
            {
                SetAchievement("2");
            }

            if (incomePerDay >= 1000)
            {
                SetAchievement("3");
            }

            if (incomePerDay >= 100000)
            {
                SetAchievement("4");
            }

            if (incomePerDay >= 10000000)
            {
                SetAchievement("5");
            }

            if (incomePerDay >= 10000000000)
            {
                SetAchievement("6");
            }

            if (incomePerDay >= 1e16)
            {
                SetAchievement("7");
            }

            if (incomePerDay >= 1e20)
            {
                SetAchievement("8");
            }
        }

        /// <summary>
        /// A count of 10 unlocks codes 9 and 10 in the same call. Code 11 needs 50.
        /// </summary>
        public void CheckQteClick(int qteClickCount)
        {
            if (qteClickCount >= 1)
            {
                SetAchievement("9");
            }

            if (qteClickCount >= 10)
            {
                SetAchievement("10");
            }

            if (qteClickCount >= 50)
            {
                SetAchievement("11");
            }
        }

        public void FirstTimeSaveLandscape()
        {
            SetAchievement("12");
        }

        /// <summary>
        /// Reads the count itself instead of taking it as an argument. If the manager instance is
        /// missing, it logs an error and unlocks nothing.
        /// </summary>
        public void CheckLandscapeCountOfActiveBox()
        {
            if (LandscapeManager.instance == null)
            {
                Debug.LogError("[SteamAchievements] LandscapeManager.instance is null");
                return;
            }

            var count = LandscapeManager.instance.GetLandscapeCountOfActiveBox();
            if (count >= 10)
            {
                SetAchievement("13");
            }

            if (count >= 20)
            {
                SetAchievement("14");
            }
        }

        public void BuyLandscape()
        {
            SetAchievement("15");
        }

        public void SellGuide()
        {
            SetAchievement("16");
        }

        public void CheckUnlockAllMateBoxes()
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[SteamAchievements] DataManager.instance is null");
                return;
            }

            if (DataManager.instance.mateBoxController == null)
            {
                Debug.LogError("[SteamAchievements] DataManager.instance.mateBoxController is null");
                return;
            }

            // Code 17 depends only on IsAllUnlocked. The two null checks above guard this call.
            if (DataManager.instance.mateBoxController.IsAllUnlocked())
            {
                SetAchievement("17");
            }
        }

        public void EfficientFeeding()
        {
            SetAchievement("18");
        }

        private void CheckEfficientFeeding()
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[SteamAchievements] DataManager.instance is null");
                return;
            }

            // The sum of the two tool levels must reach 9. Levels of 5 and 4 pass, while 5 and 3
            // do not.
            if (DataManager.instance.toolLevels[(int)ShopItemData.Type.ScrollsShitter] +
                DataManager.instance.toolLevels[(int)ShopItemData.Type.ScrollsDropper] >= 9)
            {
                EfficientFeeding();
            }
        }

        private void CheckBuyAllBoxTypes()
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[SteamAchievements] DataManager.instance is null");
                return;
            }

            // Unlocks code 19 once the level stored at the MilleniumBox slot of toolLevels reaches
            // 24.
            if (DataManager.instance.toolLevels[(int)ShopItemData.Type.MilleniumBox] >= 24) BuyAllBoxTypes();
        }

        public void BuyAllBoxTypes()
        {
            SetAchievement("19");
        }

        private void CheckBuyAllEcoBoxes()
        {
            if (DataManager.instance == null)
            {
                Debug.LogError("[SteamAchievements] DataManager.instance is null");
                return;
            }

            // Code 20 is set when the unlockedBoxes count is at least the boxes count, so an empty
            // boxes list also passes.
            if (DataManager.instance.unlockedBoxes.Count >= DataManager.instance.boxes.Count) BuyAllEcoBoxes();
        }

        public void BuyAllEcoBoxes()
        {
            SetAchievement("20");
        }

        public void FirstGoldIdle()
        {
            SetAchievement("21");
        }

        public void FirstBigIdle()
        {
            SetAchievement("22");
        }

        public void CheckAllGoldenArchiveCompleted()
        {
            // The early GetAchievement check avoids querying ArchiveManager after code 23 is
            // already unlocked.
            if (GetAchievement("23")) return;
            if (ArchiveManager.instance.IsAllGoldenArchiveCompleted())
            {
                SetAchievement("23");
            }
        }

        public void CheckAllArchiveCompleted()
        {
            if (GetAchievement("24")) return;
            if (ArchiveManager.instance.IsAllArchiveCompleted())
            {
                SetAchievement("24");
            }
        }

        public void CheckSideEffectsCount(int count)
        {
            if (count >= 4)
            {
                SetAchievement("25");
            }

            if (count >= 8)
            {
                SetAchievement("26");
            }
        }

        /// <summary>
        /// Like the other tiered checks, a count of 50 unlocks 27 and 28 together and logs a line
        /// for each.
        /// </summary>
        public void CheckHasLandscapeCount(int count)
        {
            if (count >= 10)
            {
                SetAchievement("27");
                Debug.Log("Achievement Unlocked: 10 Landscapes Owned");
            }

            if (count >= 50)
            {
                SetAchievement("28");
                Debug.Log("Achievement Unlocked: 50 Landscapes Owned");
            }

            if (count >= 100)
            {
                SetAchievement("29");
                Debug.Log("Achievement Unlocked: 100 Landscapes Owned");
            }
        }

        /// <summary>
        /// Each tier is tested on its own, so a count of 10 unlocks codes 30, 31 and 32 in one
        /// call.
        /// </summary>
        public void CheckAllUnlockedPlants(int count)
        {
            if (count >= 1)
            {
                SetAchievement("30");
                Debug.Log("Achievement Unlocked: 1 Plant Fully Unlocked");
            }

            if (count >= 5)
            {
                SetAchievement("31");
                Debug.Log("Achievement Unlocked: 5 Plants Fully Unlocked");
            }

            if (count >= 10)
            {
                SetAchievement("32");
                Debug.Log("Achievement Unlocked: 10 Plants Fully Unlocked");
            }
        }

        /// <summary>
        /// These event methods unlock their code without checking any condition. The caller decides
        /// when the event has happened.
        /// </summary>
        public void CheckLightingInsect()
        {
            SetAchievement("33");
        }

        public void CheckSingingInsect()
        {
            SetAchievement("34");
        }

        public void CheckMutation()
        {
            SetAchievement("35");
        }

        public void CheckTwoSide()
        {
            SetAchievement("36");
        }

        public void CheckMateBoxBadLuck()
        {
            SetAchievement("37");
        }

        public void CheckLongOnline()
        {
            SetAchievement("38");
        }

        public void CheckLongOffline()
        {
            SetAchievement("39");
        }
    }
}
