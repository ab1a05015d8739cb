/*
 * Holds buff and debuff lists for a dice roll and draws one of each as an XDiceBuff with a random
 * level. PickBuff stores the chosen index in pickedBuffIndex, and PickDebuff leaves that same
 * index out of Debuffs. PickDebuff is therefore meant to follow PickBuff, and the two arrays are
 * matched by position.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class DiceAssetData
    {
        public BuffNames[] Buffs;
        public BuffNames[] Debuffs;
        public string[] BuffString;
        public string[] DebuffString;

        /// <summary>
        /// Shared by the two pick methods. It stays 0 until PickBuff runs, so calling PickDebuff
        /// first leaves out index 0.
        /// </summary>
        private int pickedBuffIndex;

        public Game.XDiceBuff PickBuff()
        {
            Game.XDiceBuff data = new Game.XDiceBuff();
            pickedBuffIndex = RandomEx.Range(0, Buffs.Length);
            data.TID = BitConvert.Enum32ToInt(Buffs[pickedBuffIndex]);
            data.Level = RandomEx.Range(1, 100);
            return data;
        }

        public Game.XDiceBuff PickDebuff()
        {
            Deck<int> indexDeck = new Deck<int>();
            for (int i = 0; i < Debuffs.Length; i++)
            {
                if (pickedBuffIndex != i)
                {
                    indexDeck.Add(i);
                }
            }
            // After the shuffle, Get(0) yields a random debuff index that differs from the buff's
            // index.
            indexDeck.Shuffle();

            Game.XDiceBuff data = new Game.XDiceBuff();
            data.TID = BitConvert.Enum32ToInt(Debuffs[indexDeck.Get(0)]);
            data.Level = RandomEx.Range(1, 100);
            return data;
        }

        public DiceAssetData Clone()
        {
            DiceAssetData other = new DiceAssetData();
            // Built from a fresh object, so pickedBuffIndex is 0 on the clone while all four
            // arrays are shared by reference.
            DiceAssetData clone = other.MemberwiseClone() as DiceAssetData;
            clone.Buffs = Buffs;
            clone.BuffString = BuffString;
            clone.Debuffs = Debuffs;
            clone.DebuffString = DebuffString;
            return clone;
        }

        public void StringToEnum()
        {
            EnumConverter.ConvertTo(ref Buffs, BuffString);
            EnumConverter.ConvertTo(ref Debuffs, DebuffString);
        }

        public void EnumToString()
        {
            BuffString = StringEx.GetStringArray(Buffs);
            DebuffString = StringEx.GetStringArray(Debuffs);
        }
    }
}
