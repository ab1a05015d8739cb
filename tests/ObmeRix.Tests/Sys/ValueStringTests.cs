using System;
using System.Linq;
using ObmeRix.Data;
using Xunit;

namespace ObmeRix.Tests
{
    public class ValueStringTests : GameTest
    {
        // The row formatted: it asks no more arguments than were given, no placeholder is left, and (when asked) a number shows.
        static void Row(string key, string text, int given, bool number)
        {
            // The row's Arguments is how many values its text asks for, checked against how many
            // the getter was given.
            StringData row = JsonDataManager.FindStringDataClone(key);
            // Fewer is allowed: a Selected row gets both levels' values but need not use them all.
            Assert.True(row.Arguments <= given, key + " asks " + row.Arguments + " arguments of " + given);
            // A "{" left in the text is a placeholder that went unfilled, e.g. "{2}" when only two
            // values were passed.
            Assert.False(text.Contains("{"), key + ": " + text);
            if (number)
            {
                Assert.True(text.Any(char.IsDigit), key + ": " + text);
            }
        }

        /// <summary>
        /// A null value array counts as zero arguments, so rows of items without values are still
        /// checked.
        /// </summary>
        static int Count(float[] values)
        {
            return values == null ? 0 : values.Length;
        }

        // Each value row of String.json, formatted through the StringGetter method the game calls with the values
        // of its item (every item of each table, at level 1; the Selected rows with the next level's too), shows them.
        [Fact]
        public void EveryValueRowShowsItsItemsValues()
        {
            using (LogCapture log = new LogCapture())
            {
                foreach (CoreTypes type in Enum.GetValues<CoreTypes>())
                {
                    foreach (int tid in JsonDataManager.FindCoreTIDCloneWithType(type))
                    {
                        string name = BitConvert.IntToEnum32<CoreNames>(tid).ToString();
                        // The second argument is the level: 1 for the current values, 2 for the
                        // next level's in the Selected row.
                        float[] values = tid.GetValuesForString(1, 1);
                        float[] next = tid.GetValuesForString(1, 2);
                        Row("Core_Desc_" + name, StringGetter.GetCoreDesc(tid, values), values.Length, values.Length > 0);
                        Row("Core_Value_" + name, StringGetter.GetCoreValue(tid, values), values.Length, values.Length > 0);
                        // The next level's values follow the current ones, so the row may ask up
                        // to values.Length + next.Length.
                        Row("Core_Value_Selected_" + name, StringGetter.GetCoreSelectedValue(tid, values, next), values.Length + next.Length, values.Length > 0);
                    }
                }
                foreach (CharacterTraitData trait in JsonDataManager.GetAllCharacterTraitDatasClone())
                {
                    float[] values = trait.Name.GetValuesForString(1);
                    Row("CharacterTrait_Desc_" + trait.Name, StringGetter.GetTraitDesc(trait.Name, values), values.Length, values.Length > 0);
                    Row("CharacterTrait_Desc_Selected_" + trait.Name, StringGetter.GetSelectedTraitDesc(trait.Name, values), values.Length, values.Length > 0);
                }
                foreach (GearData gear in JsonDataManager.GetAllGearDataClone())
                {
                    float[] values = gear.Name.GetValuesForString(1);
                    float[] next = gear.Name.GetValuesForString(2);
                    // GetGearDesc takes no values, yet the row is still held to the item's value
                    // count.
                    Row("Gear_Desc_" + gear.Name, StringGetter.GetGearDesc(gear.Name), values.Length, values.Length > 0);
                    Row("Gear_Desc_Selected_" + gear.Name, StringGetter.GetGearSelectedDescString(gear.Name, values, next), values.Length + next.Length, values.Length > 0);
                    // The risk gear dialog's two lines share the values: gains on the first, costs (if any) on the second.
                    string[] risk = StringGetter.GetRiskGearDesc(gear.Name, values);
                    Row("Gear_Risk_Desc1_" + gear.Name, risk[0], values.Length, values.Length > 0);
                    // No digit is demanded here, since a gear may have gains and no costs.
                    Row("Gear_Risk_Desc2_" + gear.Name, risk[1], values.Length, false);
                }
                // None names no trait and has no row.
                foreach (RiskTraitNames risk in Enum.GetValues<RiskTraitNames>().Where(name => name != RiskTraitNames.None))
                {
                    int count = Count(risk.GetValuesForString(1));
                    Row("RiskTrait_Desc_" + risk, StringGetter.GetRiskTraitDesc(risk, 1), count, count > 0);
                    Row("RiskTrait_Desc_Selected_" + risk, StringGetter.GetRiskTraitSelectedDesc(risk, 1), count, count > 0);
                }
                // Each enhance level row and each weapon passive now gives a buff: its card shows a number.
                foreach (WeaponNames weapon in Enum.GetValues<WeaponNames>())
                {
                    foreach (WeaponEnhanceData enhance in JsonDataManager.GetWeaponEnhanceDatasClone(weapon))
                    {
                        int count = Count(enhance.Name.GetValuesForString(1));
                        // The count is asserted first because the row below always demands a
                        // digit, which a value-less buff couldn't give.
                        Assert.True(count > 0, enhance.Name.ToString());
                        Row("WeaponEnhance_Desc_" + enhance.Name, StringGetter.GetEnhanceDesc(enhance.TID), count, true);
                    }
                }
                foreach (WeaponPassiveNames passive in Enum.GetValues<WeaponPassiveNames>().Where(name => name != WeaponPassiveNames.None))
                {
                    int count = Count(passive.GetValuesForString(1));
                    Assert.True(count > 0, passive.ToString());
                    Row("WeaponPassive_Desc_" + passive, StringGetter.GetWeaponPassiveDesc(passive, 1), count, true);
                    Row("WeaponPassive_Desc_Selected_" + passive, StringGetter.GetWeaponPassiveDescWithSelected(passive, 1), count + Count(passive.GetValuesForString(2)), true);
                }
                // A drone's row with arguments would be filled from its buff; the drones have none.
                foreach (DroneData drone in JsonDataManager.GetAllDroneDataClone())
                {
                    // The count comes from the drone's buff, so a row asking arguments the buff
                    // lacks fails the check.
                    Row("Drone_Desc_" + drone.Name, StringGetter.GetDroneDesc(drone.TID), BuffCalculator.CalculateValuesString(drone.Buff, 1).Length, false);
                }
                // A formatting call that logs an error fails the test even when its text passed
                // every check.
                Assert.Empty(log.Errors);
            }
        }
    }
}
