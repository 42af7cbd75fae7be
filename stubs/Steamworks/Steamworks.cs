// Stand-in for Steamworks.NET (SteamAPI, SteamUserStats): a local Steam client; achievements live for the run, nothing goes online.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>Init always succeeds here (the stand-in client is always "running"); calls made before Init fail like the real API's.</summary>
    public static class SteamAPI
    {
        public static bool IsInitialized { get; private set; }
        public static int CallbackRuns { get; private set; }

        static SteamAPI()
        {
            EngineLoop.OnReset += () => { IsInitialized = false; CallbackRuns = 0; SteamUserStats.Clear(); };
        }

        public static bool Init()
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown() => IsInitialized = false;

        public static void RunCallbacks()
        {
            if (IsInitialized) CallbackRuns++;
        }
    }

    /// <summary>Achievements set with SetAchievement are visible to GetAchievement at once and become "stored" with StoreStats.</summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static readonly HashSet<string> stored = new HashSet<string>();

        public static int StoreCount { get; private set; }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName)) return false;
            achieved.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = SteamAPI.IsInitialized && achieved.Contains(pchName);
            return SteamAPI.IsInitialized && !string.IsNullOrEmpty(pchName);
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.IsInitialized) return false;
            stored.Clear();
            stored.UnionWith(achieved);
            StoreCount++;
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamAPI.IsInitialized) return false;
            if (bAchievementsToo) { achieved.Clear(); stored.Clear(); }
            return true;
        }

        internal static void Clear()
        {
            achieved.Clear();
            stored.Clear();
            StoreCount = 0;
        }
    }
}
