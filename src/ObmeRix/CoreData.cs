/*
 * Describes one core row from the Core data table. ParseData sets the TID key from Name, and
 * JsonDataManager hands out copies made by Clone, so callers can change a core's arrays without
 * touching the cached row.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class CoreData : IData<int>
    {
        public int TID;
        public CoreNames Name;
        public CoreTypes Type;
        public CoreAttackMethods CoreAttackMethod;
        public int Priority;
        public int MaxLevel;
        public GradeNames CustomGrade;
        public bool IsBlock;
        public bool IsBarrier;

        /// <summary>
        /// Each array starts with one element holding the enum's default value, so a row whose JSON
        /// leaves the field out still has a non-null, one-element array.
        /// </summary>
        public PassiveNames[] Passives = new PassiveNames[1];
        public PassiveNames[] ReleasePassives = new PassiveNames[1];
        public BuffNames[] Buffs = new BuffNames[1];

        // 강화
        public bool IsEnhance;                          // 강화 재료가 되는 코어
        public bool IsEnhanced;                         // 강화된 코어
        public CoreNames EnhanceConditionCore;          // 강화에 필요한 코어
        public CoreNames[] EnhancedCores = new CoreNames[1];
        public CoreNames[] LinkedCores = new CoreNames[1];
        public CoreNames[] Incompatible = new CoreNames[1];

        // 획득 조건
        public CoreNames[] ConditionCores = new CoreNames[1];
        public int ConditionCoreCount;
        public BuffNames ConditionBuff;

        public CurrencyNames BuyingCurrency;
        public int BuyingPrice;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // The key always comes from Name, so any TID written in the JSON is replaced here
            // before the row is indexed.
            TID = Name.Enum32ToInt();
        }

        public CoreData Clone()
        {
            // MemberwiseClone shares array references, so each array is cloned again below. A null
            // array stays null through ?.Clone.
            CoreData clone = (CoreData)MemberwiseClone();
            clone.Passives = (PassiveNames[])Passives?.Clone();
            clone.ReleasePassives = (PassiveNames[])ReleasePassives?.Clone();
            clone.Buffs = (BuffNames[])Buffs?.Clone();
            clone.EnhancedCores = (CoreNames[])EnhancedCores?.Clone();
            clone.LinkedCores = (CoreNames[])LinkedCores?.Clone();
            clone.Incompatible = (CoreNames[])Incompatible?.Clone();
            clone.ConditionCores = (CoreNames[])ConditionCores?.Clone();
            return clone;
        }
    }
}
