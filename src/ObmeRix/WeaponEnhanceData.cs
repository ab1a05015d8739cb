/*
 * Holds one weapon enhancement record, keyed by an integer taken from its Name enum. It lists the
 * buffs and passives the enhancement grants or removes, the enhancements it can't be combined
 * with, and its purchase cost.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class WeaponEnhanceData : IData<int>
    {
        public int TID;
        public EnhanceNames Name;
        public WeaponNames WeaponName;
        public AttackMethods AttackMethod;
        public int Level;
        public bool IsBlock;
        /// <summary>
        /// Each array starts with one default enum entry, not empty.
        /// </summary>
        public EnhanceNames[] Incompatible = new EnhanceNames[1];

        public BuffNames[] Buffs = new BuffNames[1];
        public PassiveNames[] Passives = new PassiveNames[1];
        public BuffNames[] RemoveBuffs = new BuffNames[1];
        public PassiveNames[] RemovePassives = new PassiveNames[1];

        public CurrencyNames BuyingCurrency;
        public int BuyingPrice;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // TID is filled only here, so GetKey returns 0 until ParseData has run.
            TID = Name.Enum32ToInt();
        }

        public WeaponEnhanceData Clone()
        {
            // MemberwiseClone shares the array references, so each array is copied below and the
            // clone's lists can change without touching this record; a null array stays null.
            WeaponEnhanceData clone = (WeaponEnhanceData)MemberwiseClone();
            clone.Incompatible = (EnhanceNames[])Incompatible?.Clone();
            clone.Buffs = (BuffNames[])Buffs?.Clone();
            clone.Passives = (PassiveNames[])Passives?.Clone();
            clone.RemoveBuffs = (BuffNames[])RemoveBuffs?.Clone();
            clone.RemovePassives = (PassiveNames[])RemovePassives?.Clone();
            return clone;
        }
    }
}
