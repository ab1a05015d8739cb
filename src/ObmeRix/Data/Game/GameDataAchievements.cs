/*
 * Reads and changes achievement state by converting each enum value to an upper-case name and
 * passing it to SteamAchievements.Instance. When that instance is null, queries return false and
 * changes do nothing. The serialized Achievements list is not read or written by any of these
 * methods. AddAll and Clear walk the enum values through Add and Remove, so they inherit the same
 * status checks.
 */
using System;
using System.Collections.Generic;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameDataAchievements
    {
        /// <summary>
        /// Saved with the rest of the data, but never consulted when answering Contains.
        /// </summary>
        public List<GameAchievements> Achievements = new List<GameAchievements>();

        /// <summary>
        /// The result reflects the remote status only, and it is false whenever SteamAchievements
        /// has no instance.
        /// </summary>
        public bool Contains(GameAchievements achievement)
        {
            if (SteamAchievements.Instance != null)
            {
                string achievementName = StringEx.ToUpperString<GameAchievements>(achievement);
                return SteamAchievements.Instance.GetSteamAchievementStatus(achievementName);
            }

            return false;
        }

        /// <summary>
        /// Unlock is requested only when the status reads as locked, so repeated calls for an
        /// achievement that is already unlocked make no further unlock request.
        /// </summary>
        public void Add(GameAchievements achievement)
        {
            if (SteamAchievements.Instance != null)
            {
                string achievementName = StringEx.ToUpperString<GameAchievements>(achievement);
                if (!SteamAchievements.Instance.GetSteamAchievementStatus(achievementName))
                {
                    SteamAchievements.Instance.UnlockAchievement(achievementName);
                }
            }
        }

        /// <summary>
        /// The mirror of Add: lock is requested only when the status reads as unlocked.
        /// </summary>
        public void Remove(GameAchievements achievement)
        {
            if (SteamAchievements.Instance != null)
            {
                string achievementName = StringEx.ToUpperString<GameAchievements>(achievement);
                if (SteamAchievements.Instance.GetSteamAchievementStatus(achievementName))
                {
                    SteamAchievements.Instance.LockAchievement(achievementName);
                }
            }
        }

        public void AddAll()
        {
            GameAchievements[] achievements = EnumEx.GetValues<GameAchievements>();
            // The loop starts at 1, so the first value returned by EnumEx.GetValues is never
            // unlocked. Clear skips the same value.
            for (int i = 1; i < achievements.Length; i++)
            {
                Add(achievements[i]);
            }
        }

        public void Clear()
        {
            GameAchievements[] achievements = EnumEx.GetValues<GameAchievements>();
            for (int i = 1; i < achievements.Length; i++)
            {
                Remove(achievements[i]);
            }
        }

        public static GameDataAchievements CreateDefault()
        {
            GameDataAchievements ret = new GameDataAchievements()
            {
                Achievements = new List<GameAchievements>()
            };

            return ret;
        }
    }
} // namespace ObmeRix.Data.Game
