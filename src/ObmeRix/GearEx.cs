/*
 * Builds the number lists used in gear description text and picks gear candidates. Values come
 * from the gear's buffs and passives at a given level. That level is taken from the player's owned
 * gear in GameApp.data.gear or defaults to 1, and Active-grade gear also adds its cooldown and use
 * count. Picking either draws broken gears, or rolls a grade through GachaEx.GachaGrade and lets a
 * GearDeck set to that grade choose the names.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;

namespace ObmeRix
{
    public static class GearEx
    {
        /// <summary>
        /// Uses the owned gear's current level, or level 1 when the gear is not owned or
        /// GameApp.data is null.
        /// </summary>
        public static float[] GetValuesForString(this GearNames gearName)
        {
            if (gearName == GearNames.None)
            {
                return null;
            }

            if (GameApp.data != null)
            {
                if (GameApp.data.gear.ContainsKey(gearName))
                {
                    XGear xGear = GameApp.data.gear.Find(gearName);
                    return GetValuesForString(gearName, xGear.Level);
                }
            }

            return GetValuesForString(gearName, 1);
        }

        /// <summary>
        /// Shows values for the next level. Owned level 3 of max 5 gives level 4, level 5 gives 5
        /// again, and unowned gear shows level 1.
        /// </summary>
        public static float[] GetSelectedValuesForString(GearNames gearName)
        {
            if (gearName == GearNames.None)
            {
                return null;
            }

            if (GameApp.data != null)
            {
                if (GameApp.data.gear.ContainsKey(gearName))
                {
                    XGear xGear = GameApp.data.gear.Find(gearName);
                    GearData gearData = JsonDataManager.FindGearDataClone(gearName);

                    return GetValuesForString(gearName, UnityEngine.Mathf.Clamp(xGear.Level + 1, 1, gearData.MaxLevel));
                }
            }

            return GetValuesForString(gearName, 1);
        }

        public static float[] GetValuesForString(this GearNames gearName, int level)
        {
            if (gearName == GearNames.None)
            {
                return null;
            }

            GearData gearData = JsonDataManager.FindGearDataClone(gearName);
            
            if (gearData == null)
            {
                return null;
            }

            var ret = new List<float>();

            // The loop body runs at most once. If the first buff slot is None no buff values are
            // added; otherwise GetBuffValues collects every non-None buff. The passive loop below
            // works the same way.
            for (int i = 0; i < gearData.Buffs.Length; i++)
            {
                if (gearData.Buffs[i] == BuffNames.None) { break; }

                // Grade is fixed at 1 for gear values, so only the level changes the numbers.
                var buffValues = GetBuffValues(gearData, 1, level);
                if (buffValues != null)
                {
                    if (buffValues.Length > 0)
                    {
                        ret.AddRange(buffValues);
                    }
                }

                break;
            }

            for (int i = 0; i < gearData.Passives.Length; i++)
            {
                if (gearData.Passives[i] == PassiveNames.None) { break; }

                var passiveValues = GetPassiveValues(gearData, 1, level);
                if (passiveValues != null)
                {
                    if (passiveValues.Length > 0)
                    {
                        ret.AddRange(passiveValues);
                    }
                }

                break;
            }

            // Active gear appends its cooldown and then its count, each only when positive, after
            // the buff and passive numbers.
            if (gearData.Grade == GradeNames.Active)
            {
                if (gearData.ActiveCooldown > 0f)
                {
                    ret.Add(gearData.ActiveCooldown);
                }
                
                if (gearData.ActiveCount > 0)
                {
                    ret.Add(gearData.ActiveCount);
                }
            }

            return ret.ToArray();
        }

        private static float[] GetPassiveValues(GearData gearData, int grade, int level)
        {
            List<float> ret = new List<float>();

            for (int i = 0; i < gearData.Passives.Length; i++)
            {
                if (gearData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                var values = PassiveEx.GetPassiveValuesForString(gearData.Passives[i], grade, level);
                if (values != null)
                {
                    if (values.Length > 0)
                    {
                        ret.AddRange(values);
                    }
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Unlike the core version, each time value and each stat value is added on its own and
        /// only when non-zero, and time values do not depend on damage or stats. For example, time
        /// values 5 and 0 with a stat of 0.1 yield 5, then 0.1.
        /// </summary>
        private static float[] GetBuffValues(GearData gearData, int grade, int level)
        {
            List<float> ret = new List<float>();

            for (int i = 0; i < gearData.Buffs.Length; i++)
            {
                if (gearData.Buffs[i] == BuffNames.None) { continue; }

                var buffDamage = BuffEx.GetBuffDamage(gearData.Buffs[i], grade, level);
                var timeValues = BuffEx.GetBuffTimeValues(gearData.Buffs[i], level);
                var statValues = BuffEx.GetBuffStatValues(gearData.Buffs[i], grade, level);

                if (buffDamage != 0)
                {
                    ret.Add(buffDamage);
                }

                if (timeValues != null)
                {
                    for (int j = 0; j < timeValues.Length; j++)
                    {
                        if (timeValues[j] != 0)
                        {
                            ret.Add(timeValues[j]);
                        }
                    }
                }

                if (statValues != null)
                {
                    for (int j = 0; j < statValues.Length; j++)
                    {
                        if (statValues[j] != 0)
                        {
                            ret.Add(statValues[j]);
                        }
                    }
                }
            }

            return ret.ToArray();
        }


        /// <summary>
        /// True only for the four broken gear names listed below.
        /// </summary>
        public static bool CheckBrokenGear(this GearNames gearName)
        {
            switch (gearName)
            {
                case GearNames.BrokenBeatBullets:
                case GearNames.BrokenBeatMelee:
                case GearNames.BrokenFogFingers:
                case GearNames.BrokenFogGuardian:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when the gear is owned, has a positive MaxLevel and its level has reached that cap.
        /// Unowned gear, or gear with a MaxLevel of 0, never counts as maxed.
        /// </summary>
        public static bool CheckMaxLevel(GearData gearData)
        {
            XGear xGear = GameApp.data.gear.Find(gearData.Name);
            if (xGear != null && gearData.MaxLevel > 0 && xGear.Level >= gearData.MaxLevel)
            {
                return true;
            }

            return false;
        }

        public static GearNames[] PickGearNames(int candidateCount, GachaNames gachaName, bool isBroken)
        {
            if (isBroken)
            {
                // Broken picks ignore gachaName entirely.
                return PickBrokenGears(candidateCount);
            }

            return PickGears(gachaName, candidateCount);
        }

        private static GearNames[] PickBrokenGears(int candidateCount)
        {
            GearDeck gear = new GearDeck { GearType = GearTypes.Broken };
            gear.PickCandidateNames(candidateCount, out var result);
            return result;
        }

        private static GearNames[] PickGears(GachaNames gachaName, int candidateCount)
        {
            // The grade is rolled once per call with the plain GachaGrade overload, and the
            // GearDeck is set to that single rolled grade.
            GearDeck gear = new GearDeck { GearType = GearTypes.Gear, GradeName = GachaEx.GachaGrade(gachaName) };
            gear.PickCandidateNames(candidateCount, out var result);
            return result;
        }
    }
}
