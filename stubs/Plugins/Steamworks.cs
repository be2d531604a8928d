// Stand-in of Steamworks.NET and its SteamManager: no Steam client here, so the manager reports itself
// initialized and an achievement is recorded and logged, not sent.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        internal static readonly List<string> Achievements = new List<string>();

        public static bool SetAchievement(string pchName)
        {
            // Always returns true, even for a name that is not defined; Steam returns false then.
            Achievements.Add(pchName);
            Debug.Log("Steam achievement: " + pchName);
            return true;
        }
    }
}
