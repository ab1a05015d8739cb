/*
 * Evaluates, for one passive of one character, the separate conditions under which that passive
 * may fire. These cover attack kind, damage index and type, owner and target vitals, stacks,
 * buffs, layers, character types and a random roll. SetOwner, SetData and SetLevel fill the state
 * that the checks read, and SetData must come first because most checks read the passive data with
 * no null test. Each public Check or Try method answers one question, and callers combine the
 * results. The level raises numeric thresholds through GetConditionAddValue.
 */
using UnityEngine;

namespace ObmeRix
{
    public class PassiveTriggerChecker
    {
        private Character Owner;

        private PassiveNames PassiveName;

        private ObmeRix.Data.PassiveData passiveData;

        private int Level;

        public void SetOwner(Character character)
        {
            Owner = character;
        }

        public void SetData(ObmeRix.Data.PassiveData newData)
        {
            PassiveName = newData.Name;
            passiveData = newData;
        }

        public void SetLevel(int level)
        {
            Level = level;
        }

        /// <summary>
        /// Scans the entries in order. None ends the scan with no match, All matches any trigger,
        /// and otherwise an exact match is needed; an empty list matches nothing. Example: [Skill,
        /// All] accepts Attack because All comes before any None.
        /// </summary>
        public bool ContainsTrigger(PassiveTriggerAttackMethods trigger)
        {
            for (int i = 0; i < passiveData.TriggerAttackMethods.Length; i++)
            {
                if (passiveData.TriggerAttackMethods[i] == PassiveTriggerAttackMethods.None)
                {
                    break;
                }

                if (passiveData.TriggerAttackMethods[i] == PassiveTriggerAttackMethods.All)
                {
                    return true;
                }

                if (passiveData.TriggerAttackMethods[i] == trigger)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same scan and gives the same result as ContainsTrigger.
        /// </summary>
        public bool ContainsTriggerWithLog(PassiveTriggerAttackMethods trigger)
        {
            for (int i = 0; i < passiveData.TriggerAttackMethods.Length; i++)
            {
                if (passiveData.TriggerAttackMethods[i] == PassiveTriggerAttackMethods.None)
                {
                    break;
                }

                if (passiveData.TriggerAttackMethods[i] == PassiveTriggerAttackMethods.All)
                {
                    return true;
                }

                if (passiveData.TriggerAttackMethods[i] == trigger)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Level 1 or below adds nothing. With no threshold the bonus grows with each extra level:
        /// ConditionAddValue 0.05 at level 4 gives 0.15. With a threshold of 3, the bonus is a flat
        /// 0.05 from level 3 on and 0 at level 2.
        /// </summary>
        private float GetConditionAddValue()
        {
            if (this.Level > 1)
            {
                // 풀 레벨의 기준치가 없는 경우(항상 추가)
                if (passiveData.AllowedLevelConditionValue == 0)
                {
                    return passiveData.ConditionAddValue * (this.Level - 1);
                }
                else if (this.Level >= passiveData.AllowedLevelConditionValue)
                {
                    return passiveData.ConditionAddValue;
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Compares SIDs, so Owner and the argument must both be non-null.
        /// </summary>
        public bool CheckOwner(Character targetCharacter)
        {
            if (Owner.SID != targetCharacter.SID)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any condition type not listed in the switch passes.
        /// </summary>
        public bool CheckConditional(Vital targetVital = null)
        {
            switch (passiveData.Condition)
            {
                case PassiveConditionTypes.MyHealth:
                    return CheckMyHealth();
                case PassiveConditionTypes.MyBarrier:
                    return CheckMyBarrier();
                case PassiveConditionTypes.MyMana:
                    return CheckMyMana();
                case PassiveConditionTypes.TargetHealth:
                    return CheckTargetHealth(targetVital);
                case PassiveConditionTypes.Probability:
                    return CheckProbability();
            }

            return true;
        }

        /// <summary>
        /// The roll is compared with the level-adjusted threshold through the data's Comparison;
        /// with LessThan and a threshold of 0.3, for example, a roll below 0.3 passes.
        /// </summary>
        private bool CheckProbability()
        {
            float value = RandomEx.GetFloatValue();
            float conditionValue = passiveData.ConditionValue;
            float add = GetConditionAddValue();

            if (CompareValue(value, conditionValue + add))
            {
                return true;
            }

            return false;
        }

        private bool CheckMyHealth()
        {
            if (CompareValue(Owner.MyVital.HealthRate, passiveData.ConditionValue + GetConditionAddValue()))
            {
                return true;
            }

            return false;
        }

        private bool CheckMyBarrier()
        {
            if (CompareValue(Owner.MyVital.BarrierRate, passiveData.ConditionValue + GetConditionAddValue()))
            {
                return true;
            }

            return false;
        }

        private bool CheckTargetHealth(Vital targetVital)
        {
            if (targetVital != null && CompareValue(targetVital.HealthRate, passiveData.ConditionValue + GetConditionAddValue()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other vital checks, a failure here also spawns a mana-cost warning text over
        /// the owner.
        /// </summary>
        private bool CheckMyMana()
        {
            if (CompareValue(Owner.MyVital.ManaRate, passiveData.ConditionValue + GetConditionAddValue()))
            {
                return true;
            }

            if (Owner != null && Owner.floatyTextManager != null)
            {
                Owner.floatyTextManager.SpawnFloatyWarningText(WarningTypes.ManaCost);
            }

            return false;
        }

        /// <summary>
        /// The data's threshold is always the right-hand side, and an unhandled comparison type
        /// fails. Example: NotMoreThan with HealthRate 0.4 and threshold 0.5 passes.
        /// </summary>
        private bool CompareValue(float value1, float value2)
        {
            if (passiveData.Comparison == ComparisonTypes.NotLessThan)
            {
                return value1 >= value2;
            }
            else if (passiveData.Comparison == ComparisonTypes.MoreThan)
            {
                return value1 > value2;
            }
            else if (passiveData.Comparison == ComparisonTypes.NotMoreThan)
            {
                return value1 <= value2;
            }
            else if (passiveData.Comparison == ComparisonTypes.LessThan)
            {
                return value1 < value2;
            }

            return false;
        }

        /// <summary>
        /// Counts how many of the listed passives the owner holds and requires at least
        /// ConditionPassiveMinCount; reaching a None entry returns true at once. Example: with list
        /// [A, B, C] and a minimum of 2, an owner holding A and C gives a count of 2 and passes.
        /// With no owner the count stays 0.
        /// </summary>
        public bool CheckConditionPassive()
        {
            int conditionPassiveFindCount = 0;

            if (Owner != null)
            {
                for (int i = 0; i < passiveData.ConditionPassives.Length; i++)
                {
                    if (passiveData.ConditionPassives[i] == PassiveNames.None)
                    {
                        return true;
                    }

                    if (Owner.passiveSystem.ContainsKey(passiveData.ConditionPassives[i]))
                    {
                        conditionPassiveFindCount++;
                    }
                }
            }

            if (passiveData.ConditionPassiveMinCount > conditionPassiveFindCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A match or a reached None entry passes; an empty list fails.
        /// </summary>
        public bool CheckConditionHitmark(HitmarkNames hitmarkName)
        {
            for (int i = 0; i < passiveData.ConditionHitmarks.Length; i++)
            {
                if (passiveData.ConditionHitmarks[i] == HitmarkNames.None)
                {
                    return true;
                }

                if (passiveData.ConditionHitmarks[i] == hitmarkName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A Start-timed passive fires only for damage index 0; every other timing accepts any
        /// index.
        /// </summary>
        public bool CheckTriggerTime(int damageIndex)
        {
            if (passiveData.TriggerTime == PassiveTriggerTime.Start)
            {
                if (damageIndex != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// If any trigger condition is CriticalHitEnemy, the result is the critical flag itself;
        /// without that condition the check passes.
        /// </summary>
        public bool CheckCritical(bool isCritical)
        {
            for (int i = 0; i < passiveData.TriggerConditions.Length; i++)
            {
                if (passiveData.TriggerConditions[i] == PassiveTriggerConditions.CriticalHitEnemy)
                {
                    return isCritical;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes only when both are present and the attacker has the owner's SID.
        /// </summary>
        public bool CheckAttacker(Character attacker)
        {
            if (attacker != null && Owner != null)
            {
                if (Owner.SID != attacker.SID)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// An order of 0 in the data accepts every attack order.
        /// </summary>
        public bool CheckAttackOrder(int attackOrder)
        {
            if (passiveData.TriggerAttackOrder != 0 &&
                passiveData.TriggerAttackOrder != attackOrder)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The data indexes are 1-based with 0 meaning unset, while damageIndex is 0-based. So
        /// TriggetDamageIndex 2 accepts only damageIndex 1, and TriggerIgnoreDamageIndex 3 rejects
        /// damageIndex 2.
        /// </summary>
        public bool CheckDamageIndex(int damageIndex)
        {
            if (passiveData.TriggetDamageIndex != 0 &&
                passiveData.TriggetDamageIndex - 1 != damageIndex)
            {
                return false;
            }

            if (passiveData.TriggerIgnoreDamageIndex != 0 &&
                passiveData.TriggerIgnoreDamageIndex - 1 == damageIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A None damage type passes before either rule is read; otherwise the ignore list is
        /// checked first, then the required type if one is set.
        /// </summary>
        public bool CheckDamageTypes(DamageTypes damageType)
        {
            if (damageType == DamageTypes.None)
            {
                return true;
            }

            for (int i = 0; i < passiveData.IgnoreDamageTypes.Length; i++)
            {
                if (passiveData.IgnoreDamageTypes[i] == damageType)
                {
                    return false;
                }
            }

            if (passiveData.TriggerDamageType != DamageTypes.None &&
                passiveData.TriggerDamageType != damageType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the given weapon with the current weapon name held in GameApp.data.weapon; All
        /// always passes.
        /// </summary>
        public bool CheckPassiveWeapon(WeaponNames weaponName)
        {
            if (weaponName == WeaponNames.All)
            {
                return true;
            }

            if (weaponName == GameApp.data.weapon.CurrentWeaponName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks a stack on the given character, not on Owner. No configured stack passes, and a
        /// missing character or stack fails. A positive ConditionStackCount sets a minimum count,
        /// and IsConditionMaxStack also requires a full stack. Example: with 3 required and 2 held,
        /// the check fails before the max test.
        /// </summary>
        public bool CheckConditionOwnerStack(Character attacker)
        {
            if (passiveData.ConditionOwnerStack == StackNames.None)
            {
                return true;
            }

            if (attacker == null)
            {
                return false;
            }

            if (!attacker.stackSystem.ContainsKey(passiveData.ConditionOwnerStack))
            {
                return false;
            }

            StackEntity entity = attacker.stackSystem.Find(passiveData.ConditionOwnerStack);
            if (passiveData.ConditionStackCount > 0 &&
                entity.Count < passiveData.ConditionStackCount)
            {
                return false;
            }

            if (passiveData.IsConditionMaxStack)
            {
                if (entity.CheckMaxCount())
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same rules as CheckConditionOwnerStack to the target, and also fails when
        /// the target holds ConditionIgnoreTargetStack.
        /// </summary>
        public bool CheckConditionTargetStack(Character targetCharacter)
        {
            if (passiveData.ConditionTargetStack != StackNames.None)
            {
                if (targetCharacter == null)
                {
                    return false;
                }

                if (!targetCharacter.stackSystem.ContainsKey(passiveData.ConditionTargetStack))
                {
                    return false;
                }

                if (targetCharacter.stackSystem.ContainsKey(passiveData.ConditionIgnoreTargetStack))
                {
                    return false;
                }

                StackEntity entity = targetCharacter.stackSystem.Find(passiveData.ConditionTargetStack);
                if (passiveData.ConditionStackCount > 0 &&
                    entity.Count < passiveData.ConditionStackCount)
                {
                    return false;
                }

                if (passiveData.IsConditionMaxStack)
                {
                    if (entity.CheckMaxCount())
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// One listed buff on the owner is enough. A reached None passes even with a null owner,
        /// and an empty list fails.
        /// </summary>
        public bool CheckConditionOwnerBuff(Character owner)
        {
            for (int i = 0; i < passiveData.ConditionOwnerBuffs.Length; i++)
            {
                if (passiveData.ConditionOwnerBuffs[i] == BuffNames.None)
                {
                    return true;
                }

                if (owner == null)
                {
                    return false;
                }

                if (owner.buffSystem.ContainsKey(passiveData.ConditionOwnerBuffs[i]))
                {
                    return true;
                }
            }

            passiveData.ConditionOwnerBuffs.GetString();
            return false;
        }

        /// <summary>
        /// Returns true when the owner holds any listed buff, so here true means the passive should
        /// be held back. None entries are skipped rather than ending the scan, and a null owner
        /// gives false.
        /// </summary>
        public bool CheckIgnoreOwnerBuff(Character owner)
        {
            if (owner != null)
            {
                for (int i = 0; i < passiveData.IgnoreOwnerBuffs.Length; i++)
                {
                    if (passiveData.IgnoreOwnerBuffs[i] != BuffNames.None)
                    {
                        if (owner.buffSystem.ContainsKey(passiveData.IgnoreOwnerBuffs[i]))
                        {
                            passiveData.IgnoreOwnerBuffs.GetString();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same any-of rule as CheckConditionOwnerBuff to the target.
        /// </summary>
        public bool CheckConditionTargetBuff(Character targetCharacter)
        {
            for (int i = 0; i < passiveData.ConditionTargetBuffs.Length; i++)
            {
                if (passiveData.ConditionTargetBuffs[i] == BuffNames.None)
                {
                    return true;
                }

                if (targetCharacter == null)
                {
                    return false;
                }

                if (targetCharacter.buffSystem.ContainsKey(passiveData.ConditionTargetBuffs[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Zero means no requirement; otherwise the target needs at least that many state effect
        /// entries in its buff system.
        /// </summary>
        public bool CheckConditionTargetStateEffectCount(Character targetCharacter)
        {
            if (passiveData.ConditionTargetStateEffectCount == 0)
            {
                return true;
            }

            if (targetCharacter == null)
            {
                return false;
            }

            if (targetCharacter.buffSystem.FindStateEffectEntity().Length >= this.passiveData.ConditionTargetStateEffectCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlinked hitmarks map to the basic trigger kinds, and linked ones map only to Core kinds
        /// when CheckCoreAttackHitmark holds. The first matching test wins. Anything unmatched
        /// gives None, which ContainsTrigger accepts only through an All entry.
        /// </summary>
        public PassiveTriggerAttackMethods ConvertAttackMethodToPassiveTrigger(XDamage damageInfo)
        {
            if (!damageInfo.DataHitmark.CheckLinked())
            {
                if (XAttackComparer.IsAttack(damageInfo.AttackMethod))
                {
                    // An Attack-type hit becomes AirAttack only when the attacker has a collision
                    // controller that reports it is not grounded.
                    if (damageInfo.Attacker != null &&
                        damageInfo.Attacker.collisionController != null &&
                        !damageInfo.Attacker.collisionController.IsGrounded)
                    {
                        return PassiveTriggerAttackMethods.AirAttack;
                    }

                    return PassiveTriggerAttackMethods.Attack;
                }

                if (XAttackComparer.IsCharge(damageInfo.AttackMethod))
                {
                    return PassiveTriggerAttackMethods.Charge;
                }

                if (XAttackComparer.IsSkill(damageInfo.AttackMethod))
                {
                    return PassiveTriggerAttackMethods.Skill;
                }

                if (XAttackComparer.IsDashAttack(damageInfo.AttackMethod))
                {
                    return PassiveTriggerAttackMethods.DashAttack;
                }

                if (XAttackComparer.IsSubWeapon(damageInfo.AttackMethod))
                {
                    return PassiveTriggerAttackMethods.SubWeapon;
                }
            }
            else
            {
                if (damageInfo.CheckCoreAttackHitmark())
                {
                    if (XAttackComparer.IsAttack(damageInfo.AttackMethod))
                    {
                        return PassiveTriggerAttackMethods.CoreAttack;
                    }

                    if (XAttackComparer.IsCharge(damageInfo.AttackMethod))
                    {
                        return PassiveTriggerAttackMethods.CoreCharge;
                    }

                    if (XAttackComparer.IsSkill(damageInfo.AttackMethod))
                    {
                        return PassiveTriggerAttackMethods.CoreSkillAttack;
                    }

                    if (XAttackComparer.IsDashAttack(damageInfo.AttackMethod))
                    {
                        return PassiveTriggerAttackMethods.CoreDashAttack;
                    }

                    if (XAttackComparer.IsSubWeapon(damageInfo.AttackMethod))
                    {
                        return PassiveTriggerAttackMethods.CoreSubWeapon;
                    }
                }
            }

            return PassiveTriggerAttackMethods.None;
        }

        /// <summary>
        /// No configured layer passes and a null target fails; otherwise the target's GameObject
        /// layer must be in the mask converted from the data.
        /// </summary>
        public bool TryTriggerTargetLayer(Vital targetVital)
        {
            if (passiveData.TriggerTargetLayer == GameMasks.None)
            {
                return true;
            }

            if (targetVital != null)
            {
                LayerMask triggerTargetMask = GameLayer.ConvertMask(passiveData.TriggerTargetLayer);
                if (GameLayer.Mask.IsInMask(targetVital.gameObject.layer, triggerTargetMask))
                {
                    return true;
                }

                int targetLayer = targetVital.gameObject.layer;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Applies the same layer rule to the attacker, except that a missing attacker also logs an
        /// error.
        /// </summary>
        public bool TryTriggerAttackerLayer(Character attacker)
        {
            if (passiveData.TriggerAttackerLayer == GameMasks.None)
            {
                return true;
            }

            if (attacker != null)
            {
                LayerMask triggerAttackerMask = GameLayer.ConvertMask(passiveData.TriggerAttackerLayer);
                if (GameLayer.Mask.IsInMask(attacker.gameObject.layer, triggerAttackerMask))
                {
                    return true;
                }

                return false;
            }

            Log.Error("{0}, 공격자가 설정되어있지 않습니다.", PassiveName.ToLogString());
            return false;
        }

        /// <summary>
        /// A reached None entry passes. A null target logs an error and fails at the first non-None
        /// entry, and an empty list fails.
        /// </summary>
        public bool TryTriggerTargetCharacter(Character targetCharacter)
        {
            if (passiveData == null)
            {
                return false;
            }

            CharacterTypes triggerCharacterType = CharacterTypes.None;

            for (int i = 0; i < passiveData.TriggerTargetCharacters.Length; i++)
            {
                triggerCharacterType = passiveData.TriggerTargetCharacters[i];
                if (triggerCharacterType == CharacterTypes.None)
                {
                    return true;
                }

                if (targetCharacter == null)
                {
                    Log.Error("{0}, 타겟 캐릭터가 설정되어있지 않습니다. Data Target Character Type: {1}",
                        PassiveName.ToLogString(), triggerCharacterType);
                    return false;
                }

                if (targetCharacter.Type == triggerCharacterType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null attacker logs an error and fails, even when the data would accept any character
        /// type.
        /// </summary>
        public bool TryTriggerAttackerCharacter(Character attacker)
        {
            if (attacker != null)
            {
                for (int i = 0; i < passiveData.TriggerAttackerCharacters.Length; i++)
                {
                    if (passiveData.TriggerAttackerCharacters[i] == CharacterTypes.None)
                    {
                        return true;
                    }

                    if (attacker.Type == passiveData.TriggerAttackerCharacters[i])
                    {
                        return true;
                    }
                }
            }
            else
            {
                Log.Error("{0}, 공격자가 설정되어있지 않습니다.", PassiveName.ToLogString());
            }

            return false;
        }
    }
}
