// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): no Steam client here; achievements are kept in memory for the play.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        /// <summary>Marks the achievement as unlocked in memory.</summary>
        public static bool SetAchievement(string pchName)
        {
            if (pchName == null)
                return false;
            achieved.Add(pchName);
            return true;
        }

        /// <summary>Would upload the stats; the unlocks are already kept.</summary>
        public static bool StoreStats()
        {
            return true;
        }

        /// <summary>Whether SetAchievement was called with this name during the play.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && achieved.Contains(pchName);
            return pchName != null;
        }

        /// <summary>Per-play state: nothing unlocked.</summary>
        internal static void ResetState()
        {
            achieved.Clear();
        }
    }
}
