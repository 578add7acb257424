// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): no Steam client here; achievements are kept in memory for the play.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();
        private static int stores;

        /// <summary>Marks the achievement as unlocked in memory.</summary>
        public static bool SetAchievement(string pchName)
        {
            if (pchName == null)
                return false;
            achieved.Add(pchName);
            return true;
        }

        /// <summary>Would upload the stats; here it only counts the calls.</summary>
        public static bool StoreStats()
        {
            stores++;
            return true;
        }

        /// <summary>Whether SetAchievement was called with this name during the play.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && achieved.Contains(pchName);
            return pchName != null;
        }

        /// <summary>Host and tests: how many times StoreStats was called during the play.</summary>
        public static int storeCount
        {
            get { return stores; }
        }

        /// <summary>Per-play state: nothing unlocked, nothing stored.</summary>
        internal static void ResetState()
        {
            achieved.Clear();
            stores = 0;
        }
    }
}
