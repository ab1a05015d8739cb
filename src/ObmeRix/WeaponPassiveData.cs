/*
 * Holds one weapon passive record with its level cap, price, and granted buffs and passives.
 * ParseData derives the key TID from Name, and Clone copies both arrays so the copy and the
 * original don't share them.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class WeaponPassiveData : IData<int>
    {
        public int TID;
        public WeaponPassiveNames Name;
        public WeaponNames WeaponName;
        public int MaxLevel;
        public CurrencyNames CurrencyName;
        public int Price;

        public BuffNames[] Buffs = new BuffNames[1];
        public PassiveNames[] Passives = new PassiveNames[1];

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public WeaponPassiveData Clone()
        {
            WeaponPassiveData clone = (WeaponPassiveData)MemberwiseClone();
            clone.Buffs = (BuffNames[])Buffs?.Clone();
            clone.Passives = (PassiveNames[])Passives?.Clone();
            return clone;
        }
    }
}
