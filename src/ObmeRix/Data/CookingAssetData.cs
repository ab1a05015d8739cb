/*
 * Holds cooking and buff lists for four tiers and draws random picks from them. Each pick method
 * loads one tier's enum array into a Deck<int> as ints, shuffles it and takes entries from it.
 * Buffs are kept twice, as enum arrays and as string arrays. StringToEnum fills the enums from the
 * strings and EnumToString does the reverse, so the side that was edited must be converted before
 * the other side is read. GetBuffs merges all four buff tiers into one list without repeats.
 */
using System;
using System.Collections.Generic;

namespace ObmeRix.Data
{
    [Serializable]
    public class CookingAssetData
    {
        public CookingNames[] Tier1Cooking;
        public CookingNames[] Tier2Cooking;
        public CookingNames[] Tier3Cooking;
        public CookingNames[] Tier4Cooking;
        public BuffNames[] Tier1Buff;
        public BuffNames[] Tier2Buff;
        public BuffNames[] Tier3Buff;
        public BuffNames[] Tier4Buff;
        public string[] Tier1BuffString;
        public string[] Tier2BuffString;
        public string[] Tier3BuffString;
        public string[] Tier4BuffString;

        /// <summary>
        /// Tier must be 1 to 4. Any other value matches no case, so the deck is shuffled and picked
        /// without Set ever being called on it.
        /// </summary>
        public int PickCookingTID(int tier)
        {
            Deck<int> cookingDeck = new Deck<int>();
            switch (tier)
            {
                case 1:
                    cookingDeck.Set(EnumConverter.ToInt(Tier1Cooking));
                    break;

                case 2:
                    cookingDeck.Set(EnumConverter.ToInt(Tier2Cooking));
                    break;

                case 3:
                    cookingDeck.Set(EnumConverter.ToInt(Tier3Cooking));
                    break;

                case 4:
                    cookingDeck.Set(EnumConverter.ToInt(Tier4Cooking));
                    break;
            }
            cookingDeck.Shuffle();
            return cookingDeck.Pick();
        }

        /// <summary>
        /// Reuses one deck and reloads it with Set for each tier. The result holds four TIDs
        /// indexed by tier minus one, so index 2 holds the Tier3Cooking pick.
        /// </summary>
        public int[] PickCookingTIDs()
        {
            int[] pickedCookingTIDs = new int[4];
            int tidIndex = 0;
            Deck<int> cookingDeck = new Deck<int>();

            cookingDeck.Set(EnumConverter.ToInt(Tier1Cooking));
            cookingDeck.Shuffle();
            pickedCookingTIDs[tidIndex++] = cookingDeck.Pick();

            cookingDeck.Set(EnumConverter.ToInt(Tier2Cooking));
            cookingDeck.Shuffle();
            pickedCookingTIDs[tidIndex++] = cookingDeck.Pick();

            cookingDeck.Set(EnumConverter.ToInt(Tier3Cooking));
            cookingDeck.Shuffle();
            pickedCookingTIDs[tidIndex++] = cookingDeck.Pick();

            cookingDeck.Set(EnumConverter.ToInt(Tier4Cooking));
            cookingDeck.Shuffle();
            pickedCookingTIDs[tidIndex++] = cookingDeck.Pick();
            return pickedCookingTIDs;
        }

        /// <summary>
        /// Draws up to count buffs from one shuffled tier deck. A tier outside 1 to 4 leaves the
        /// deck unset, as in PickCookingTID.
        /// </summary>
        public int[] PickBuffs(int tier, int count)
        {
            Deck<int> buffDeck = new Deck<int>();
            switch (tier)
            {
                case 1:
                    buffDeck.Set(EnumConverter.ToInt(Tier1Buff));
                    break;

                case 2:
                    buffDeck.Set(EnumConverter.ToInt(Tier2Buff));
                    break;

                case 3:
                    buffDeck.Set(EnumConverter.ToInt(Tier3Buff));
                    break;

                case 4:
                    buffDeck.Set(EnumConverter.ToInt(Tier4Buff));
                    break;
            }
            buffDeck.Shuffle();
            // Slots whose index is not below the deck's Count keep int's default 0, so asking for
            // more buffs than the tier holds leaves zeros at the end.
            var buffs = new int[count];
            for (int i = 0; i < count; i++)
            {
                if (buffDeck.Count > i)
                {
                    buffs[i] = buffDeck.Pick();
                }
            }
            return buffs;
        }

        /// <summary>
        /// Walks tiers 1 to 4 in order, keeping the first occurrence of each TID and dropping
        /// repeats. For example, Tier1 {A, B} and Tier2 {B, C} give [A, B, C]. List.Contains scans
        /// the list, so the cost grows quadratically with the total number of buffs.
        /// </summary>
        public int[] GetBuffs()
        {
            List<int> data = new List<int>();
            for (int i = 0; i < Tier1Buff.Length; i++)
            {
                int tid = BitConvert.Enum32ToInt(Tier1Buff[i]);
                if (!data.Contains(tid))
                {
                    data.Add(tid);
                }
            }

            for (int i = 0; i < Tier2Buff.Length; i++)
            {
                int tid = BitConvert.Enum32ToInt(Tier2Buff[i]);
                if (!data.Contains(tid))
                {
                    data.Add(tid);
                }
            }

            for (int i = 0; i < Tier3Buff.Length; i++)
            {
                int tid = BitConvert.Enum32ToInt(Tier3Buff[i]);
                if (!data.Contains(tid))
                {
                    data.Add(tid);
                }
            }

            for (int i = 0; i < Tier4Buff.Length; i++)
            {
                int tid = BitConvert.Enum32ToInt(Tier4Buff[i]);
                if (!data.Contains(tid))
                {
                    data.Add(tid);
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// MemberwiseClone runs on a freshly built object, so only the eight enum arrays come from
        /// this instance and the four string arrays stay null on the clone. The arrays are shared
        /// by reference, so changing an element through either object changes both.
        /// </summary>
        public CookingAssetData Clone()
        {
            CookingAssetData other = new CookingAssetData();
            CookingAssetData clone = other.MemberwiseClone() as CookingAssetData;

            clone.Tier1Cooking = Tier1Cooking;
            clone.Tier2Cooking = Tier2Cooking;
            clone.Tier3Cooking = Tier3Cooking;
            clone.Tier4Cooking = Tier4Cooking;

            clone.Tier1Buff = Tier1Buff;
            clone.Tier2Buff = Tier2Buff;
            clone.Tier3Buff = Tier3Buff;
            clone.Tier4Buff = Tier4Buff;
            return clone;
        }

        /// <summary>
        /// Rebuilds each tier's buff enum array from its string array, passing the field by ref so
        /// ConvertTo can replace it.
        /// </summary>
        public void StringToEnum()
        {
            EnumConverter.ConvertTo(ref Tier1Buff, Tier1BuffString);
            EnumConverter.ConvertTo(ref Tier2Buff, Tier2BuffString);
            EnumConverter.ConvertTo(ref Tier3Buff, Tier3BuffString);
            EnumConverter.ConvertTo(ref Tier4Buff, Tier4BuffString);
        }

        /// <summary>
        /// Overwrites each tier's string array from its enum array, the inverse of StringToEnum.
        /// </summary>
        public void EnumToString()
        {
            Tier1BuffString = StringEx.GetStringArray(Tier1Buff);
            Tier2BuffString = StringEx.GetStringArray(Tier2Buff);
            Tier3BuffString = StringEx.GetStringArray(Tier3Buff);
            Tier4BuffString = StringEx.GetStringArray(Tier4Buff);
        }
    }
}
