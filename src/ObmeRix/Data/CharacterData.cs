/*
 * Holds one character row from the Character table: base stats, weapon and spawn-buff lists,
 * detection target and drop object. ParseData keys it by Name, and Clone copies its three arrays
 * so callers can edit them freely.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class CharacterData : IData<int>
    {
        public int TID;
        public CharacterNames Name;
        public CharacterTypes Type;
        public int SortingOrder;

        public float HP;
        public float MP;
        public float MoveSpeed;
        public float MoveSpeedInAir;
        public float CriticalRate;
        public float CriticalDamage;
        public bool IsFlying;
        public bool UseDefence;
        public int EXP;

        /// <summary>
        /// GetCharacterWeaponDatasClone reads this array in order and skips WeaponNames.None
        /// entries, so element order sets the order of the returned weapons.
        /// </summary>
        public WeaponNames[] Weapons = new WeaponNames[1];
        public BuffNames[] SpawnBuffs = new BuffNames[1];
        public RiskTraitNames[] BlockRiskTraits = new RiskTraitNames[1];

        // 탐지
        public CharacterTypes TargetType;
        public GameMasks TargetMask;

        public DropObjectNames DropObjectName;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public CharacterData Clone()
        {
            CharacterData clone = (CharacterData)MemberwiseClone();
            clone.Weapons = (WeaponNames[])Weapons?.Clone();
            clone.SpawnBuffs = (BuffNames[])SpawnBuffs?.Clone();
            clone.BlockRiskTraits = (RiskTraitNames[])BlockRiskTraits?.Clone();
            return clone;
        }
    }
}
