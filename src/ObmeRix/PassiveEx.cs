/*
 * Builds the ordered list of numbers that a passive's description text is filled with, and holds
 * the level and grade scaling rules behind those numbers. GetPassiveValuesForString looks up the
 * passive data, asks the private helpers for damages, buff stats, drop amounts, condition and
 * probability percentages, stack values and charge time, and then appends each group in a fixed
 * order while skipping empty or zero groups. Most scaled values follow base + add × (level − 1).
 * The helpers get their data from JsonDataManager and AssetManager. Hitmark damage goes through
 * CalculateDamages, which is shared by the damage, buff and stack paths. ToPassiveName converts an
 * integer id back to the enum.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ObmeRix.Data;

namespace ObmeRix {
    public static class PassiveEx {
        public static float[] GetPassiveValuesForString(this PassiveNames passiveName, int grade, int level) {
            // Returns null for PassiveNames.None but an empty array when no data is found, so
            // callers see two different results.
            if (passiveName == PassiveNames.None) {
                return null;
            }


            PassiveData passiveData = JsonDataManager.FindPassiveDataClone(passiveName);
            List<float> retValues = new List<float>();
            if (passiveData == null) {
                return retValues.ToArray();
            }

            // Grade is passed in but does not affect the condition value or the charge time.
            float retPconditionValue = GetPassiveConditionValue(passiveData, grade, level);
            float[] retOwnerStacks =
                GetPaissveStackValues(passiveData.AppliedOwnerStack, passiveData.StackCount, grade, level);
            float[] retTargetStacks =
                GetPaissveStackValues(passiveData.AppliedTargetStack, passiveData.StackCount, grade, level);
            float[] retDamages = GetPassiveDamages(passiveData, grade, level);
            float retHitmarkBuffProbability = GetPassiveHitmarkBuffProbability(passiveData);
            float[] retStatValues = GetPassiveStatValues(passiveData, grade, level);
            float retDropObjectValue = GetPassiveDropObjectValue(passiveData, grade, level);
            float retDropObjectCount = GetPassiveDropObjectCount(passiveData, grade, level);
            // Charge time depends only on level; it is 0 when the passive does not use charging.
            float retChargeTime = GetPassiveChargeValue(passiveData, level);

            // 순서대로 설명문에 들어간다
            // 데미지 설명
            if (retDamages != null && retDamages.Length > 0) {
                retValues.AddRange(retDamages);
            }

            // 상태이상 설명
            if (retStatValues != null && retStatValues.Length > 0) {
                retValues.AddRange(retStatValues);
            }

            // 드랍 물건 설명
            if (!retDropObjectValue.IsZero() && !retDropObjectCount.IsZero()) {
                // Drop amount is shown as a total, e.g. value 2 and count 3 give 6; it is shown
                // only when both are nonzero.
                retValues.Add(retDropObjectValue * retDropObjectCount);
            }

            // 히트마크 설명
            if (retPconditionValue > 0f) {
                // A fraction is turned into a percent, e.g. 0.25 becomes 25; only positive values
                // are added.
                retValues.Add(retPconditionValue * 100f);
            }

            // Any nonzero probability is added as a percent, e.g. 0.1 becomes 10.
            if (retHitmarkBuffProbability != 0f) {
                retValues.Add(retHitmarkBuffProbability * 100f);
            }

            // 추가 스택 설명
            if (retOwnerStacks != null && retOwnerStacks.Length > 0) {
                retValues.AddRange(retOwnerStacks);
            }

            if (retTargetStacks != null && retTargetStacks.Length > 0) {
                retValues.AddRange(retTargetStacks);
            }

            // 충전 시간 설명
            if (retChargeTime != 0f) {
                // Charge time is appended last, in seconds.
                retValues.Add(retChargeTime);
            }

            return retValues.ToArray();
        }

        private static float GetPassiveConditionValue(PassiveData passiveData, int grade, int level) {
            float retValue = 0f;
            if (passiveData.Condition != PassiveConditionTypes.None) {
                // Levels of 1 or lower use the base value; level 3 with ConditionValue 0.2 and
                // ConditionAddValue 0.05 gives 0.2 + 0.05 × 2 = 0.3.
                if (level > 1) {
                    retValue = (float)(passiveData.ConditionValue + passiveData.ConditionAddValue * (float)(level - 1));
                } else {
                    retValue = passiveData.ConditionValue;
                }
            }

            return retValue;
        }

        /// <summary>
        /// 충전 시간을 반환한다.
        /// </summary>
        public static float GetPassiveChargeValue(PassiveData passiveData, int level) {
            if (passiveData.UseCharge) {
                // There is no level > 1 guard here, so level 1 gives ChargeTime and level 0 gives
                // ChargeTime − AddChargeTime.
                return (float)(passiveData.ChargeTime + passiveData.AddChargeTime * (float)(level - 1));
            }

            return 0f;
        }

        /// <summary>
        /// Concatenates in a fixed order: the applied hitmark, hitmarks from changed attacks, then
        /// hitmarks from owner buffs and from target buffs.
        /// </summary>
        private static float[] GetPassiveDamages(PassiveData passiveData, int grade, int level) {
            List<float> retValues = new List<float>();
            float[] hitmarkTValues =
                GetPassiveHitmarkValues(passiveData.AppliedHitmarkName, grade, level);
            retValues.AddRange(hitmarkTValues);
            float[] hitmarkChangeValues =
                GetHitmarkValuesInPassive(passiveData.ChangedAttacks, grade, level);
            retValues.AddRange(hitmarkChangeValues);
            float[] ownerBuffsHitmarkValues =
                GetHitmarkValuesInBuff(passiveData.AppliedOwnerBuffs, grade, level);
            retValues.AddRange(ownerBuffsHitmarkValues);
            float[] targetBuffsHitmarkValues =
                GetHitmarkValuesInBuff(passiveData.AppliedTargetBuffs, grade, level);
            retValues.AddRange(targetBuffsHitmarkValues);
            return retValues.ToArray();
        }

        private static float[] GetPassiveHitmarkValues(HitmarkNames hitmarkName, int grade, int level) {
            List<float> retValues = new List<float>();
            if (hitmarkName == HitmarkNames.None) {
                // Returns an empty array rather than null so that callers can AddRange without a
                // check.
                return retValues.ToArray(); // 공백
            }

            HitmarkAssetData hitmarkData = AssetManager.FindHitmarkDataClone(hitmarkName);
            if (hitmarkData == null) {
                return retValues.ToArray();
            }

            float[] damageValues = CalculateDamages(hitmarkData, grade, level);
            retValues.AddRange(damageValues);

            if (hitmarkData.Duration > 0f) {
                // Duration is appended as it is stored, with no level scaling.
                retValues.Add(hitmarkData.Duration);
            }

            if (hitmarkData.ProportionalValue > 0f) {
                float proportionalValue = hitmarkData.ProportionalValue;
                // The guard is level > 0, so level 1 adds nothing; e.g. ProportionalValue 0.1 and
                // ProportionalAddValue 0.02 at level 3 give 0.14, which is shown as 14.
                if (level > 0) {
                    proportionalValue += hitmarkData.ProportionalAddValue * (float)(level - 1);
                }

                proportionalValue *= 100f;
                retValues.Add(proportionalValue);
            }

            // AppliedStack에 있는 버프의 데미지를 추가한다.
            if (hitmarkData.AppliedTargetStack != StackNames.None) {
                StackData stackData =
                    JsonDataManager.FindStackDataClone(hitmarkData.AppliedTargetStack);
                if (stackData.Buff != BuffNames.None) {
                    // Stack buff damage is always evaluated at grade 1 and level 1, whatever grade
                    // and level were passed in.
                    int buffDamage = stackData.Buff.GetBuffDamage(1, 1);
                    if (buffDamage > 0) {
                        retValues.Add((float)buffDamage);
                    }
                }
            }

            return retValues.ToArray();
        }

        private static float[] GetHitmarkValuesInPassive(PassiveChangedAttack[] changedAttacks, int grade,
            int level) {
            List<float> retValues = new List<float>();
            // Each changed attack can list several hitmarks, and each non-None one adds its values
            // in array order.
            foreach (PassiveChangedAttack changedAttack in changedAttacks) {
                HitmarkNames[] hitmarkNames = changedAttack.ChangedHitmarks;
                for (int i = 0; i < hitmarkNames.Length; i++) {
                    if (hitmarkNames[i] != HitmarkNames.None) {
                        float[] values = GetPassiveHitmarkValues(hitmarkNames[i], grade, level);
                        retValues.AddRange(values);
                    }
                }
            }

            return retValues.ToArray();
        }

        private static float[] GetHitmarkValuesInBuff(BuffNames[] buffNames, int grade, int level) {
            List<float> retValues = new List<float>();
            for (int i = 0; i < buffNames.Length; i++) {
                if (buffNames[i] != BuffNames.None) {
                    // Buffs with no data are skipped; the values come from the hitmark that the
                    // buff activates.
                    BuffData buffData = JsonDataManager.FindBuffDataClone(buffNames[i]);
                    if (buffData != null) {
                        float[] values = GetPassiveHitmarkValues(buffData.ActivateHitmark, grade, level);
                        retValues.AddRange(values);
                    }
                }
            }

            return retValues.ToArray();
        }

        private static float GetPassiveHitmarkBuffProbability(PassiveData passiveData) {
            if (passiveData.AppliedHitmarkName == HitmarkNames.None) {
                return 0f;
            }

            HitmarkAssetData hitmarkData = AssetManager.FindHitmarkDataClone(passiveData.AppliedHitmarkName);
            if (hitmarkData == null) {
                return 0f;
            }

            if (hitmarkData.DamageBuff == BuffNames.None) {
                return 0f;
            }

            BuffData buffData = JsonDataManager.FindBuffDataClone(hitmarkData.DamageBuff);
            if (buffData == null) {
                return 0f;
            }

            // Raw probability from the buff of the applied hitmark; the caller multiplies it by
            // 100.
            return buffData.Probability;
        }

        private static float GetPassiveDropObjectCount(PassiveData passiveData, int grade, int level) {
            if (passiveData.DropObjectCount != 0) {
                // Level scaling for the count, e.g. DropObjectCount 2 and DropObjectAddCount 1 at
                // level 3 give 2 + 1 × 2 = 4.
                float retValue = (float)passiveData.DropObjectCount;
                if (level > 1) {
                    retValue += (float)passiveData.DropObjectAddCount * (float)(level - 1);
                }

                return retValue;
            }

            return 0f;
        }

        private static float GetPassiveDropObjectValue(PassiveData passiveData, int grade, int level) {
            if (passiveData.DropObjectValue != 0) {
                // Same scaling as the count; a zero DropObjectValue returns 0 however large the
                // add value is.
                float retValue = passiveData.DropObjectValue;
                if (level > 1) {
                    retValue += passiveData.DropObjectAddValue * (float)(level - 1);
                }

                return retValue;
            }

            return 0f;
        }

        /// <summary>
        /// Collects buff values in a fixed group order: applied owner, target and attacker buffs,
        /// then released owner and target buffs, then the charging buff.
        /// </summary>
        private static float[] GetPassiveStatValues(PassiveData passiveData, int grade, int level) {
            List<float> retValues = new List<float>();

            // 버프 스텟
            if (passiveData.AppliedOwnerBuffs != null) {
                for (int i = 0; i < passiveData.AppliedOwnerBuffs.Length; i++) {
                    if (passiveData.AppliedOwnerBuffs[i] != BuffNames.None) {
                        float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.AppliedOwnerBuffs[i], grade,
                            level);
                        if (retStatValues.Length != 0) {
                            retValues.AddRange(retStatValues);
                        }
                    }
                }
            }

            if (passiveData.AppliedTargetBuffs != null) {
                for (int i = 0; i < passiveData.AppliedTargetBuffs.Length; i++) {
                    if (passiveData.AppliedTargetBuffs[i] != BuffNames.None) {
                        float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.AppliedTargetBuffs[i], grade,
                            level);
                        if (retStatValues.Length != 0) {
                            retValues.AddRange(retStatValues);
                        }
                    }
                }
            }

            if (passiveData.AppliedAttackerBuffs != null) {
                for (int i = 0; i < passiveData.AppliedAttackerBuffs.Length; i++) {
                    if (passiveData.AppliedAttackerBuffs[i] != BuffNames.None) {
                        float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.AppliedAttackerBuffs[i], grade,
                            level);
                        if (retStatValues.Length != 0) {
                            retValues.AddRange(retStatValues);
                        }
                    }
                }
            }

            // 버프 해제 스텟
            if (passiveData.ReleaseOwnerBuffs != null) {
                for (int i = 0; i < passiveData.ReleaseOwnerBuffs.Length; i++) {
                    if (passiveData.ReleaseOwnerBuffs[i] != BuffNames.None) {
                        float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.ReleaseOwnerBuffs[i], grade,
                            level);
                        if (retStatValues.Length != 0) {
                            retValues.AddRange(retStatValues);
                        }
                    }
                }
            }

            if (passiveData.ReleaseTargetBuffs != null) {
                for (int i = 0; i < passiveData.ReleaseTargetBuffs.Length; i++) {
                    if (passiveData.ReleaseTargetBuffs[i] != BuffNames.None) {
                        float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.ReleaseTargetBuffs[i], grade,
                            level);
                        if (retStatValues.Length != 0) {
                            retValues.AddRange(retStatValues);
                        }
                    }
                }
            }

            // 버프 읽는 중 스텟
            if (passiveData.ChargingBuff != BuffNames.None) {
                float[] retStatValues = GetPassiveAppliedBuffValues(passiveData.ChargingBuff, grade,
                    level);
                if (retStatValues.Length != 0) {
                    retValues.AddRange(retStatValues);
                }
            }

            return retValues.ToArray();
        }

        /// <summary>
        /// Each buff contributes its time values first, then one value per stat that is not zero,
        /// then the damages of its activated hitmark.
        /// </summary>
        private static float[] GetPassiveAppliedBuffValues(BuffNames buffName, int grade, int level) {
            List<float> retValues = new List<float>();
            BuffData buffData = JsonDataManager.FindBuffDataClone(buffName);
            if (buffData != null) {
                float[] retTimeValues = buffName.GetBuffTimeValues(level);
                if (retTimeValues != null && retTimeValues.Length > 0) {
                    retValues.AddRange(retTimeValues);
                }

                for (int i = 0; i < buffData.Stats.Length; i++) {
                    if (buffData.Stats[i] != StatNames.None) {
                        // Stats, DefaultValues, LevelValues and GradeValues are read as parallel
                        // arrays with the same index i.
                        float statValue = buffData.DefaultValues[i];
                        if (level > 1) {
                            statValue += buffData.LevelValues[i] * (float)(level - 1);
                        }

                        // Grades 1 to 3 scale the grade bonus, e.g. GradeValues 0.05 at grade 2
                        // adds 0.1, while grade 4 or higher adds it once (0.05); grade 0 or below
                        // adds nothing.
                        if (grade > 0 && grade < 4) {
                            statValue += buffData.GradeValues[i] * grade;
                        } else if (grade >= 4) {
                            statValue += buffData.GradeValues[i];
                        }

                        StatData statData = JsonDataManager.FindStatDataClone(buffData.Stats[i]);
                        // Stats that come out near zero are left out, which moves every later
                        // value forward by one place.
                        if (Mathf.Approximately(0f, statValue) == false) {
                            // Percent stats are shown scaled by 100, e.g. 0.15 becomes 15.
                            if (statData.Form == StatForm.Percent) {
                                retValues.Add(statValue * 100f);
                            } else {
                                retValues.Add(statValue);
                            }
                        }
                    }
                }

                if (buffData.ActivateHitmark != HitmarkNames.None) {
                    HitmarkAssetData hitmarkData =
                        AssetManager.FindHitmarkDataClone(buffData.ActivateHitmark);
                    if (hitmarkData != null) {
                        retValues.AddRange(CalculateDamages(hitmarkData, grade, level));
                    }
                }
            }

            return retValues.ToArray();
        }

        /// <summary>
        /// 중첩 스텟 / 최대 갯수, 데미지, 버프 스텟
        /// </summary>
        public static float[] GetPaissveStackValues(StackNames stackName, int addCount, int grade, int level) {
            List<float> retValues = new List<float>();
            if (stackName != StackNames.None) {
                StackData stackData = JsonDataManager.FindStackDataClone(stackName);

                // 추가 개수
                if (addCount > 0) {
                    // The added count is appended even when no stack data is found.
                    retValues.Add((float)addCount);
                }

                if (stackData != null) {
                    // 최대치 개수
                    if (stackData.MaxCount > 0) {
                        retValues.Add((float)stackData.MaxCount);
                    }

                    // 공격 데미지
                    if (stackData.AttackHitmark != HitmarkNames.None) {
                        HitmarkAssetData hitmarkData = AssetManager.FindHitmarkDataClone(stackData.AttackHitmark);
                        if (hitmarkData != null) {
                            retValues.AddRange(CalculateDamages(hitmarkData, grade, level));
                        }
                    }

                    // 버프 데미지
                    if (stackData.Buff != BuffNames.None) {
                        retValues.AddRange(GetPassiveAppliedBuffValues(stackData.Buff, grade, level));
                    }
                }
            }

            return retValues.ToArray();
        }

        private static float[] CalculateDamages(HitmarkAssetData hitmarkData, int grade, int level) {
            List<float> retValues = new List<float>();
            // The base damage is computed through HitmarkCalculator with grade and level only when
            // the hitmark has a nonzero Damage.
            if (hitmarkData.Damage != 0) {
                float damage = HitmarkCalculator.CalculateDamage(hitmarkData.Name, grade, level);
                retValues.Add(damage);
            }

            if (hitmarkData.DamageBuff != BuffNames.None) {
                float buffDamage = hitmarkData.DamageBuff.GetBuffDamage(grade, level);
                // Buff damage is added only when it is not zero.
                if (buffDamage != 0f) {
                    retValues.Add(buffDamage);
                }
            }

            return retValues.ToArray();
        }

        /// <summary>
        /// 정수를 스킬명으로 변환한다.
        /// </summary>
        public static PassiveNames ToPassiveName(this int passiveTID) {
            // Reverse of the Enum32ToInt conversion that PassiveSystem uses to build ids.
            return BitConvert.IntToEnum32<PassiveNames>(passiveTID);
        }
    }
}
