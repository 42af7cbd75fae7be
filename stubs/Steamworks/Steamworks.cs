// Stand-in for Steamworks.NET (SteamUserStats): a local Steam client; achievements live for the run, nothing goes online.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>Achievements set with SetAchievement are visible to GetAchievement at once; the game asks SteamManager.Initialized first.</summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        static SteamUserStats()
        {
            EngineLoop.OnReset += achieved.Clear;
        }

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (bAchievementsToo) achieved.Clear();
            return true;
        }
    }
}
