/*
 * Holds one gear row: grade, level cap, passives and buffs, active-use settings and price.
 * ParseData keys it by Name, CheckMaxLevel passes this row to GearEx.CheckMaxLevel, and Clone
 * copies both arrays.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class GearData : IData<int>
    {
        public int TID;
        public GearNames Name;
        public GearTypes Type;
        public GradeNames Grade;
        public int MaxLevel;                            // 0 이하 : 레벨 제한 없음, 음수 : 일회성
        public GearNames Incompatible;

        public PassiveNames[] Passives = new PassiveNames[1];
        public BuffNames[] Buffs = new BuffNames[1];

        // 액티브 기어
        public int ActiveCount;
        public float ActiveCooldown;

        public CurrencyNames Currency;
        public int Price;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        /// <summary>
        /// 보유한 기어가 최대 레벨에 도달했다면 true
        /// </summary>
        public bool CheckMaxLevel()
        {
            return GearEx.CheckMaxLevel(this);
        }

        public GearData Clone()
        {
            // Passives and Buffs are cloned after the shallow copy so that a caller's edits never
            // reach the row cached in JsonDataManager.
            GearData clone = (GearData)MemberwiseClone();
            clone.Passives = (PassiveNames[])Passives?.Clone();
            clone.Buffs = (BuffNames[])Buffs?.Clone();
            return clone;
        }
    }
}
