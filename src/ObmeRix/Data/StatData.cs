/*
 * Holds one stat table row with its default value, optional range and the attack methods it
 * applies to; ParseData sets the TID key from Name for GetKey.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class StatData : IData<int>
    {
        public int TID;
        public StatNames Name = StatNames.None;
        public StatForm Form;
        public StatModType StatMod;
        public float DefaultValue;
        public bool IsDefaultStat;

        public bool UseRange;
        public float MinValue;
        public float MaxValue;

        public AttackMethods[] ApplyAttackMethods = new AttackMethods[1];

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public StatData Clone()
        {
            StatData clone = (StatData)MemberwiseClone();
            // This is the only array field, so copying it gives the clone an array of its own; a
            // null array stays null.
            clone.ApplyAttackMethods = (AttackMethods[])ApplyAttackMethods?.Clone();
            return clone;
        }
    }
}
