/*
 * Singleton that holds difficulty values keyed by name. FindValue returns the stored value, or 0
 * when the name is absent, so a missing entry looks the same as a stored zero.
 */
using UnityEngine;
using System.Collections.Generic;
using ObmeRix;

namespace ObmeRix
{
    public class StageDifficultyManager : SingletonMonoBehaviour<StageDifficultyManager>
    {
        public Dictionary<DifficultyNames, float> DifficultyStats = new Dictionary<DifficultyNames, float>();


        public void LoadDifficultyStat(int difficulty)
        {
        }

        public float FindValue(DifficultyNames difficultyName)
        {
            if (DifficultyStats.ContainsKey(difficultyName))
            {
                return DifficultyStats[difficultyName];
            }

            return 0f;
        }
    }

} // ObmeRix
