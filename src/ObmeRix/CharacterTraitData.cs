/*
 * Holds one row of character trait table data, keyed by an int derived from Name. A loader fills
 * the raw Passive_, Buff_ and Condition_ strings, then ParseData turns them into enum arrays and
 * sets TID, so GetKey returns a meaningful key only after ParseData has run.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class CharacterTraitData : IData<int>
    {
        public int TID;
        public TraitNames Name;
        public CharacterTraitTypes Type;
        public CharacterNames Character;
        public PassiveNames[] Passives = new PassiveNames[1];
        public BuffNames[] Buffs = new BuffNames[1];
        public TraitNames[] Conditions = new TraitNames[1];
        public int Step;
        public int Column;
        public int UnlockCharacterLevel;
        public int MaxLevel;
        public bool IsBlock;
        public CurrencyNames Currency;
        public int Price;
        public int AddPrice;

        // 로더에서 읽고 파싱하는 문자열 (Convert Property)
        public string Passive_;

        public string Buff_;
        public string Condition_;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // TID is overwritten from Name on every parse, so any TID value read from the table is
            // discarded.
            TID = Name.Enum32ToInt();
            Passives = DataConverter.ToEnumArray<PassiveNames>(Passive_, new PassiveNames[1]);
            Buffs = DataConverter.ToEnumArray<BuffNames>(Buff_, new BuffNames[1]);
            Conditions = DataConverter.ToEnumArray<TraitNames>(Condition_, new TraitNames[1]);
        }

        /// <summary>
        /// Copies every parsed field but not the three raw strings; the arrays are assigned by
        /// reference, so editing a clone's Passives, Buffs or Conditions changes the original too.
        /// </summary>
        public CharacterTraitData Clone()
        {
            return new CharacterTraitData()
            {
                TID = this.TID,
                Name = this.Name,
                Type = this.Type,
                Character = this.Character,
                Passives = this.Passives,
                Buffs = this.Buffs,
                Conditions = this.Conditions,
                Step = this.Step,
                Column = this.Column,
                UnlockCharacterLevel = this.UnlockCharacterLevel,
                MaxLevel = this.MaxLevel,
                IsBlock = this.IsBlock,
                Currency = this.Currency,
                Price = this.Price,
                AddPrice = this.AddPrice,
            };
        }
    }
}
