/*
 * Holds one row of risk trait table data, keyed by an int taken from Name. The loader fills the
 * raw Passive_ and Buff_ strings, then ParseData sets TID and converts those strings into enum
 * arrays, so GetKey is only meaningful after ParseData. Clone copies each parsed field but not the
 * raw strings, and the copy shares the same array objects as the original.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class RiskTraitData : IData<int>
    {
        public int TID;
        public RiskTraitNames Name;
        public RiskTraitTypes Type;
        public PassiveNames[] Passives = new PassiveNames[1];
        public BuffNames[] Buffs = new BuffNames[1];
        public CharacterTypes Character;
        public bool IsDefault;
        public bool IsBlock;
        public int MaxLevel;

        // 로더에서 읽고 파싱하는 문자열 (Convert Property)
        public string Passive_;

        public string Buff_;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
            Passives = DataConverter.ToEnumArray<PassiveNames>(Passive_, new PassiveNames[1]);
            Buffs = DataConverter.ToEnumArray<BuffNames>(Buff_, new BuffNames[1]);
        }

        public RiskTraitData Clone()
        {
            return new RiskTraitData()
            {
                TID = this.TID,
                Name = this.Name,
                Type = this.Type,
                Passives = this.Passives,
                Buffs = this.Buffs,
                Character = this.Character,
                IsDefault = this.IsDefault,
                IsBlock = this.IsBlock,
                MaxLevel = this.MaxLevel,
            };
        }
    }
}
