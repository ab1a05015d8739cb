/*
 * Rolls a grade from a gacha's configured weights. Both methods read the named gacha's rates from
 * JsonDataManager, draw one RandomEx float and compare it against running totals of the Normal,
 * Rare, Epic, Legendary, Risk and Active rates, in that order. The general roll can shift weight
 * toward Epic and raise the result to a minimum grade. The gear roll instead skips any grade whose
 * gears the player already owns in full.
 */
using UnityEngine;

namespace ObmeRix
{
    using ObmeRix.Data;

    public static class GachaEx
    {
        /// <summary>
        /// A plain roll with no minimum grade and no epic bonus.
        /// </summary>
        public static GradeNames GachaGrade(this GachaNames gachaName)
        {
            return GachaGrade(gachaName, 0, 0f);
        }

        public static GradeNames GachaGrade(GachaNames gachaName, int minGrade)
        {
            return GachaGrade(gachaName, minGrade, 0f);
        }

        public static GradeNames GachaGrade(GachaNames gachaName, int minGrade, float addEpicRate)
        {
            var gachaData = JsonDataManager.FindGachaDataClone(gachaName);
            float ranValue = RandomEx.GetFloatValue();

            var normalValue = gachaData.Normal;
            var rareValue = gachaData.Rare;
            var epicValue = gachaData.Epic;
            var legendaryValue = gachaData.Legendary;
            var riskValue = gachaData.Risk;
            var activeValue = gachaData.Active;

            float normalSubValue = 0f;
            // addEpicRate moves weight from Normal to Epic, and once Normal is used up the excess
            // is taken from Rare. For example, Normal 0.5, Rare 0.3 and Epic 0.15 with a bonus of
            // 0.6 give Epic 0.75, Normal 0 and Rare 0.2, so the total stays 0.95.
            if (addEpicRate > 0f)
            {
                epicValue += addEpicRate;
                normalValue = Mathf.Max(normalValue - addEpicRate, 0f);
                if (ValueTypeEx.IsZero(normalValue))
                {
                    normalSubValue = addEpicRate - gachaData.Normal;
                }

                if (normalSubValue > 0)
                {
                    rareValue = Mathf.Max(rareValue - normalSubValue, 0f);
                }
            }

            // Each branch adds the previous running total, so a grade wins when ranValue is below
            // its cumulative sum. If ranValue is not below the Active total, grade stays 0.
            int grade = 0;

            if (normalValue > ranValue)
            {
                grade = (int)GradeNames.Normal;
            }
            else
            {
                rareValue += normalValue;
                if (rareValue > ranValue)
                {
                    grade = (int)GradeNames.Rare;
                }
                else
                {
                    epicValue += rareValue;
                    if (epicValue > ranValue)
                    {
                        grade = (int)GradeNames.Epic;
                    }
                    else
                    {
                        legendaryValue += epicValue;
                        if (legendaryValue > ranValue)
                        {
                            grade = (int)GradeNames.Legendary;
                        }
                        else
                        {
                            riskValue += legendaryValue;
                            if (riskValue > ranValue)
                            {
                                grade = (int)GradeNames.Risk;
                            }
                            else
                            {
                                activeValue += riskValue;
                                if (activeValue > ranValue)
                                {
                                    grade = (int)GradeNames.Active;
                                }
                            }
                        }
                    }
                }
            }

            // minGrade raises the result to at least that grade number, compared as ints.
            if (minGrade > 0)
            {
                grade = Mathf.Max(grade, minGrade);
            }

            return BitConvert.IntToEnum32<GradeNames>(grade);
        }

        /// <summary>
        /// Rolls once and tests each band's cumulative threshold in order. When the player owns
        /// every gear of that grade, the roll falls through to the next band, so with non-negative
        /// rates the result is the lowest grade not fully owned whose threshold exceeds ranValue.
        /// Active is returned without an ownership check, and None is returned when ranValue is not
        /// below any threshold.
        /// </summary>
        public static GradeNames GachaGearGrade(GachaNames gachaName)
        {
            var gachaData = JsonDataManager.FindGachaDataClone(gachaName);
            float ranValue = RandomEx.GetFloatValue();

            var normalValue = gachaData.Normal;
            var rareValue = gachaData.Rare;
            var epicValue = gachaData.Epic;
            var legendaryValue = gachaData.Legendary;
            var riskValue = gachaData.Risk;
            var activeValue = gachaData.Active;

            if (normalValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Normal))
                {
                }
                else
                {
                    return GradeNames.Normal;
                }
            }

            rareValue += normalValue;
            if (rareValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Rare))
                {
                }
                else
                {
                    return GradeNames.Rare;
                }
            }

            epicValue += rareValue;
            if (epicValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Epic))
                {
                }
                else
                {
                    return GradeNames.Epic;
                }
            }

            legendaryValue += epicValue;
            if (legendaryValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Legendary))
                {
                }
                else
                {
                    return GradeNames.Legendary;
                }
            }

            riskValue += legendaryValue;
            if (riskValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Risk))
                {
                }
                else
                {
                    return GradeNames.Risk;
                }
            }

            riskValue = gachaData.Risk + legendaryValue;
            if (riskValue > ranValue)
            {
                if (GameApp.data.gear.ContainsAllGearsWithGrade(GradeNames.Risk))
                {
                }
                else
                {
                    return GradeNames.Risk;
                }
            }

            activeValue += riskValue;
            if (activeValue > ranValue)
            {
                return GradeNames.Active;
            }

            return GradeNames.None;
        }
    }
}
