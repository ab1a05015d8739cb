/*
 * Holds a table row keyed by Level with the time to the next level and the elite appearance range.
 * ParseData has nothing to derive, and Clone's shallow copy is complete because every field is a
 * value type.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    /// <summary>
    /// 위험 단계(스테이지 RiskLevel)별 데이터
    /// </summary>
    [Serializable]
    public class RiskLevelData : IData<int>
    {
        public int Level;
        public float TimeToNextLevel;
        public int AppearEliteMinLevel;
        public int AppearEliteMaxLevel;

        public int GetKey()
        {
            return Level;
        }

        public void ParseData()
        {
        }

        public RiskLevelData Clone()
        {
            return (RiskLevelData)MemberwiseClone();
        }
    }
}
