/*
 * Wraps Steamworks achievement calls behind one Instance, created only after SteamAPI.Init
 * succeeds, so a null Instance means Steam is unavailable.
 */
using Steamworks;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    /// <summary>
    /// 스팀 업적. 스팀에 연결되었을 때만 Instance가 만들어집니다. (GameDataAchievements가 사용합니다.)
    /// </summary>
    public class SteamAchievements
    {
        public static SteamAchievements Instance { get; private set; }

        /// <summary>
        /// 게임 시작시 스팀에 연결합니다. 연결하지 못하면 Instance는 null로 남고 업적은 기록되지 않습니다.
        /// </summary>
        public static void Initialize()
        {
            // A call after a successful start returns here. After a failed start Instance is still
            // null, so calling again retries SteamAPI.Init.
            if (Instance != null)
            {
                return;
            }

            if (SteamAPI.Init())
            {
                Instance = new SteamAchievements();
            }
            else
            {
                Debug.LogWarning("스팀에 연결하지 못했습니다. 업적이 기록되지 않습니다.");
            }
        }

        public bool GetSteamAchievementStatus(string achievementName)
        {
            bool achieved;
            if (SteamUserStats.GetAchievement(achievementName, out achieved))
            {
                return achieved;
            }

            // A failed query also returns false, so it reads the same as a locked achievement.
            return false;
        }

        public void UnlockAchievement(string achievementName)
        {
            if (SteamUserStats.SetAchievement(achievementName))
            {
                // SetAchievement changes only the local stats; StoreStats sends them to Steam, and
                // it runs only when the change was accepted.
                SteamUserStats.StoreStats();
                Debug.LogFormat("업적 달성: {0}", achievementName);
            }
        }

        public void LockAchievement(string achievementName)
        {
            if (SteamUserStats.ClearAchievement(achievementName))
            {
                SteamUserStats.StoreStats();
            }
        }
    }
} // namespace ObmeRix.Data.Game
