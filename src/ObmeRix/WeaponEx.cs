/*
 * Weapon enhance and passive helpers. GetUpgradableMyEnhances and GetUpgradableNotMyEnhances list
 * enhances that can be offered. The latter draws from a shuffled Deck and uses Contains and
 * CheckIncompatible to filter out ignored, incompatible and blocked entries. The two
 * GetValuesForString overloads collect, at grade 1, the numbers of a weapon passive or an enhance,
 * with passive values first and buff values after, through GetPassiveValues and GetBuffValues.
 * GetFirstEnhanceTID maps an enhance id to the id ending in 1 within its block of ten.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;
namespace ObmeRix
{
    public static class WeaponEx
    {
        /// <summary>
        /// Keeps the entries from GameApp.data.enhance.GetFirstEnhances whose weapon enhance record
        /// belongs to weaponName. Entries with no record are skipped.
        /// </summary>
        public static List<EnhanceNames> GetUpgradableMyEnhances(this WeaponNames weaponName)
        {
            List<EnhanceNames> list = new List<EnhanceNames>();
            EnhanceNames[] firstEnhances = GameApp.data.enhance.GetFirstEnhances();
            WeaponEnhanceData weaponEnhanceData;
            for (int i = 0; i < firstEnhances.Length; i++)
            {
                weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(firstEnhances[i]);
                if (weaponEnhanceData != null && weaponEnhanceData.WeaponName == weaponName)
                {
                    list.Add(firstEnhances[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the current weapon's enhances in shuffled order. It drops any enhance in
        /// ignoreEnhances, any that an ignored enhance lists as incompatible, any that an enhance
        /// already accepted in this call lists as incompatible, and any marked IsBlock.
        /// </summary>
        public static EnhanceNames[] GetUpgradableNotMyEnhances(this WeaponNames currentWeaponName,
            EnhanceNames[] ignoreEnhances)
        {
            List<EnhanceNames> list = new List<EnhanceNames>();
            WeaponData weaponDataClone = JsonDataManager.FindWeaponDataClone(currentWeaponName);
            Deck<EnhanceNames> deck = CreateDeck(weaponDataClone.WeaponEnhances);
            for (int i = 0; i < deck.Count; i++)
            {
                EnhanceNames enhanceNames = deck.Get(i);
                // Incompatibility is read from the other entry's list. If an accepted A lists B,
                // then B is dropped. If B is drawn first, A is still accepted unless B lists A. So
                // the shuffle changes which entries survive, not only their order.
                if (Contains(enhanceNames, ignoreEnhances) || CheckIncompatible(enhanceNames, ignoreEnhances) ||
                    CheckIncompatible(enhanceNames, list.ToArray()))
                {
                    continue;
                }

                WeaponEnhanceData weaponEnhanceDataClone = JsonDataManager.FindWeaponEnhanceDataClone(enhanceNames);
                if (!weaponEnhanceDataClone.IsBlock)
                {
                    list.Add(enhanceNames);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Linear search by equality.
        /// </summary>
        private static bool Contains(EnhanceNames enhance, EnhanceNames[] enhanceNames)
        {
            for (int i = 0; i < enhanceNames.Length; i++)
            {
                if (enhance == enhanceNames[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when any non-None entry in enhanceNames lists enhance in its Incompatible
        /// array. It reads those entries' records, not the record of enhance itself.
        /// </summary>
        private static bool CheckIncompatible(EnhanceNames enhance, EnhanceNames[] enhanceNames)
        {
            WeaponEnhanceData weaponEnhanceData = null;
            for (int i = 0; i < enhanceNames.Length; i++)
            {
                if (enhanceNames[i] == EnhanceNames.None)
                {
                    continue;
                }

                weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(enhanceNames[i]);
                for (int j = 0; j < weaponEnhanceData.Incompatible.Length; j++)
                {
                    if (weaponEnhanceData.Incompatible[j] == EnhanceNames.None)
                    {
                        continue;
                    }

                    if (weaponEnhanceData.Incompatible[j] == enhance)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the array into a Deck and shuffles it once.
        /// </summary>
        private static Deck<EnhanceNames> CreateDeck(EnhanceNames[] enhances)
        {
            Deck<EnhanceNames> deck = new Deck<EnhanceNames>();
            for (int i = 0; i < enhances.Length; i++)
            {
                deck.Add(enhances[i]);
            }

            deck.Shuffle();
            return deck;
        }

        /// <summary>
        /// None or a missing record gives null. Otherwise passive values come first and buff values
        /// after, both at grade 1.
        /// </summary>
        public static float[] GetValuesForString(this WeaponPassiveNames weaponPassiveName, int level)
        {
            if (weaponPassiveName == WeaponPassiveNames.None)
            {
                return null;
            }

            WeaponPassiveData weaponPassiveDataClone =
                JsonDataManager.FindWeaponPassiveDataClone(weaponPassiveName);
            if (weaponPassiveDataClone == null)
            {
                return null;
            }

            List<float> list = new List<float>();
            float[] passiveValues = GetPassiveValues(weaponPassiveDataClone.Passives, 1, level);
            if (passiveValues != null && passiveValues.Length > 0)
            {
                list.AddRange(passiveValues);
            }

            float[] buffValues = GetBuffValues(weaponPassiveDataClone.Buffs, 1, level);
            if (buffValues != null && buffValues.Length > 0)
            {
                list.AddRange(buffValues);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Works like the weapon passive overload but reads the enhance record instead.
        /// </summary>
        public static float[] GetValuesForString(this EnhanceNames weaponEnhanceName, int level)
        {
            if (weaponEnhanceName == EnhanceNames.None)
            {
                return null;
            }

            WeaponEnhanceData weaponEnhanceDataClone =
                JsonDataManager.FindWeaponEnhanceDataClone(weaponEnhanceName);
            if (weaponEnhanceDataClone == null)
            {
                return null;
            }

            List<float> list = new List<float>();
            float[] passiveValues = GetPassiveValues(weaponEnhanceDataClone.Passives, 1, level);
            if (passiveValues != null && passiveValues.Length > 0)
            {
                list.AddRange(passiveValues);
            }

            float[] buffValues = GetBuffValues(weaponEnhanceDataClone.Buffs, 1, level);
            if (buffValues != null && buffValues.Length > 0)
            {
                list.AddRange(buffValues);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Skips zero slots and appends each passive's values in slot order.
        /// </summary>
        private static float[] GetPassiveValues(PassiveNames[] passives, int grade, int level)
        {
            List<float> list = new List<float>();
            for (int i = 0; i < passives.Length; i++)
            {
                if (passives[i] != 0)
                {
                    float[] passiveValuesForString = passives[i].GetPassiveValuesForString(grade, level);
                    if (passiveValuesForString != null && passiveValuesForString.Length > 0)
                    {
                        list.AddRange(passiveValuesForString);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// For each buff, appends damage only when it is nonzero, then every time value and stat
        /// value exactly as returned, zeros included. Area buff values are not added.
        /// </summary>
        private static float[] GetBuffValues(BuffNames[] buffs, int grade, int level)
        {
            List<float> list = new List<float>();
            for (int i = 0; i < buffs.Length; i++)
            {
                if (buffs[i] != BuffNames.None)
                {
                    float buffDamage = buffs[i].GetBuffDamage(grade, level);
                    float[] buffTimeValues = buffs[i].GetBuffTimeValues(level);
                    float[] buffStatValues = buffs[i].GetBuffStatValues(grade, level);
                    if (buffDamage != 0f)
                    {
                        list.Add(buffDamage);
                    }

                    if (buffTimeValues != null)
                    {
                        list.AddRange(buffTimeValues);
                    }

                    if (buffStatValues != null)
                    {
                        list.AddRange(buffStatValues);
                    }
                }
            }

            return list.ToArray();
        }

        public static int GetFirstEnhanceTID(EnhanceNames weaponEnhanceName)
        {
            return GetFirstEnhanceTID(BitConvert.Enum32ToInt(weaponEnhanceName));
        }

        /// <summary>
        /// Keeps the tens and above and sets the last digit to 1. Example: 1234 becomes 1231, and
        /// 1230 and 1239 both give 1231.
        /// </summary>
        public static int GetFirstEnhanceTID(int weaponEnhanceTID)
        {
            return weaponEnhanceTID - weaponEnhanceTID % 10 + 1;
        }
    }
}
