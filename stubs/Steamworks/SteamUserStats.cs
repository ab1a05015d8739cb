// Stands in for Steamworks.NET (Valve's Steam client API for Unity): Steamworks.SteamUserStats, the user's
// achievements. Steam keeps them on its servers; here they are kept in the file
// <Application.persistentDataPath>/steam_achievements.txt (one unlocked achievement API name a line), read at
// SteamAPI.Init and written by StoreStats. Any achievement name is accepted (no app definition to check against).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> s_Achieved = new HashSet<string>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "steam_achievements.txt"); }
        }

        internal static void Load()
        {
            s_Achieved.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string name = line.Trim();
                if (name.Length > 0) s_Achieved.Add(name);
            }
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_Achieved.Contains(pchName);
            return !string.IsNullOrEmpty(pchName);
        }

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            s_Achieved.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            s_Achieved.Remove(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            List<string> names = new List<string>(s_Achieved);
            names.Sort(System.StringComparer.Ordinal);
            File.WriteAllLines(FilePath, names);
            return true;
        }
    }
}
