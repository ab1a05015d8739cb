/*
 * Records play time, the latest save time, and the best clear time for each combination of weapon
 * and difficulty. Elapsed time accumulates as a float, and a rounded copy is kept in whole
 * seconds. RegisterClearTime keeps one record per weapon and difficulty and only ever lowers its
 * time. The query methods ignore records whose time is about zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data.Game
{
    [Serializable]
    public class GameDataStatistics
    {
        /// <summary>
        /// The rounded copy of GameElapsedTime. RemoveIngameData leaves it unchanged.
        /// </summary>
        public int GamePlayTime;                        // 초
        public float GameElapsedTime;                   // 초
        public DateTime GameSaveTime;

        public List<GameClearStatistic> GameClearTimes = new List<GameClearStatistic>();

        /// <summary>
        /// For example, 10.4 seconds plus 0.2 gives 10.6 elapsed and a GamePlayTime of 11.
        /// </summary>
        public void AddGameElapsedTime(float elapsedTime)
        {
            GameElapsedTime += elapsedTime;
            GamePlayTime = Mathf.RoundToInt(GameElapsedTime);
        }

        public float GetGameElaspedTime()
        {
            return GameElapsedTime;
        }

        /// <summary>
        /// Returns the formatted time of the first matching record that has a non-zero time, or
        /// null when there is none.
        /// </summary>
        public string GetGameClearTime(int weaponTID, int difficulty)
        {
            for (int i = 0; i < GameClearTimes.Count; i++)
            {
                if (GameClearTimes[i].WeaponTID == weaponTID &&
                    GameClearTimes[i].Difficulty == difficulty)
                {
                    float clearTime = GameClearTimes[i].ClearTime;
                    if (!Mathf.Approximately(0f, clearTime))
                    {
                        return ValueTypeEx.ToTimeString(clearTime);
                    }
                }
            }

            return null;
        }

        public GameClearStatistic GetShortestGameClearStatistic(int difficulty)
        {
            float shortestTime = float.MaxValue;
            int shortestIndex = -1;

            for (int i = 0; i < GameClearTimes.Count; i++)
            {
                if (GameClearTimes[i].Difficulty == difficulty)
                {
                    float clearTime = GameClearTimes[i].ClearTime;
                    if (!Mathf.Approximately(0f, clearTime))
                    {
                        // The comparison is strict, so among equal times the earliest record in
                        // the list wins. If no record qualifies, shortestIndex stays -1 and null
                        // is returned.
                        if (shortestTime > clearTime)
                        {
                            shortestTime = clearTime;
                            shortestIndex = i;
                        }
                    }
                }
            }

            if (shortestIndex >= 0)
            {
                return GameClearTimes[shortestIndex];
            }

            return null;
        }

        /// <summary>
        /// Any record with this difficulty counts as cleared, whatever its time.
        /// </summary>
        public bool CheckClearedDifficulty(int difficulty)
        {
            for (int i = 0; i < GameClearTimes.Count; i++)
            {
                if (GameClearTimes[i].Difficulty == difficulty)
                {
                    return true;
                }
            }

            return false;
        }

        public void RegisterClearTime(int weaponTID, int difficulty, int gameClearStageTID)
        {
            // Nothing is recorded while elapsed time is zero, which keeps zero-time entries out of
            // the list.
            if (ValueTypeEx.IsZero(GameElapsedTime))
            {
                return;
            }

            for (int i = 0; i < GameClearTimes.Count; i++)
            {
                if (GameClearTimes[i].WeaponTID == weaponTID &&
                    GameClearTimes[i].Difficulty == difficulty)
                {
                    // Only a faster time replaces the stored one. If 300 is stored, 250 replaces
                    // it but 320 does not. ClearStageTID keeps the value it had when the record
                    // was created.
                    if (GameClearTimes[i].ClearTime > GameElapsedTime)
                    {
                        GameClearTimes[i].ClearTime = GameElapsedTime;
                    }

                    return;
                }
            }

            // The first clear for this weapon and difficulty creates the record that later clears
            // update.
            GameClearStatistic statistic = new GameClearStatistic()
            {
                WeaponTID = weaponTID,
                Difficulty = difficulty,
                ClearStageTID = gameClearStageTID,
                ClearTime = GameElapsedTime
            };

            GameClearTimes.Add(statistic);
        }

        public void ClearGameClearTimes()
        {
            GameClearTimes.Clear();
        }

        /// <summary>
        /// Uses local time from DateTime.Now. Save stamps this before serializing.
        /// </summary>
        public void RegisterSaveTime()
        {
            GameSaveTime = DateTime.Now;
        }

        public string GetGameSaveTimeString()
        {
            return string.Format("{0} {1}", GameSaveTime.ToShortDateString(), GameSaveTime.ToShortTimeString());
        }

        /// <summary>
        /// Only the float counter is reset.
        /// </summary>
        public void RemoveIngameData()
        {
            GameElapsedTime = 0f;
        }

        /// <summary>
        /// Starts with an empty clear list and zero elapsed time. The other fields keep their type
        /// defaults.
        /// </summary>
        public static GameDataStatistics CreateDefault()
        {
            var statistics = new GameDataStatistics();
            statistics.GameClearTimes = new List<GameClearStatistic>();
            statistics.GameElapsedTime = 0f;

            return statistics;
        }
    }

    /// <summary>
    /// One best-clear record, unique per WeaponTID and Difficulty when added through
    /// RegisterClearTime.
    /// </summary>
    [Serializable]
    public class GameClearStatistic
    {
        public int WeaponTID;
        public int Difficulty;
        public float ClearTime;
        public int ClearStageTID;
    }
} // namespace ObmeRix.Data.Game
