/*
 * Runs a passive when a monster character attacks an enemy, using the XDamage payload of that
 * attack. The handler stores the payload, and TryExecute checks it against attacker, hit, buff,
 * stack, critical, timing, layer and attack-method conditions. Execute hands the payload and its
 * ResultDamage to the entity. A failed check runs ReverseExecute only when the passive data
 * enables it.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnMonsterCharacterAttackEnemy : PassiveTriggerReceiver
    {
        /// <summary>
        /// Latest attack payload, overwritten by every event. It starts as an empty XDamage rather
        /// than null.
        /// </summary>
        private XDamage damageInfo = new XDamage();

        public override void Register()
        {
            base.Register();

            // Subscribes to this single event whatever TriggerTargetLayer holds.
            GlobalEvent<XDamage>.Register(GlobalEventType.MONSTER_CHARACTER_ATTACK_ENEMY, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();

            GlobalEvent<XDamage>.Unregister(GlobalEventType.MONSTER_CHARACTER_ATTACK_ENEMY, OnGlobalEvent);
        }

        private void OnGlobalEvent(XDamage damageInfo)
        {
            // Stored even when null, so TryExecute can reject a null payload.
            this.damageInfo = damageInfo;
            if (TryExecute())
            {
                Execute();
            }
            else
            {
                if (passiveData.UseReverseExecute)
                {
                    ReverseExecute();
                }
            }
        }

        public override bool TryExecute()
        {
            if (!base.TryExecute())
            {
                return false;
            }

            if (damageInfo == null)
            {
                return false;
            }

            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            // The attacker is checked ahead of the hit, buff and stack conditions.
            if (!checker.CheckAttacker(damageInfo.Attacker))
            {
                return false;
            }

            if (!checker.CheckConditionHitmark(damageInfo.HitmarkName))
            {
                return false;
            }

            // Owner buff and stack conditions are tested on the attacking monster, while the
            // ignore-buff check below uses the receiver's owner.
            if (!checker.CheckConditionOwnerBuff(damageInfo.Attacker))
            {
                return false;
            }

            if (checker.CheckIgnoreOwnerBuff(owner)) //@TAG_IGNORE_OWNER_BUFF
            {
                return false;
            }

            if (!checker.CheckConditionTargetBuff(damageInfo.TargetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerStack(damageInfo.Attacker))
            {
                return false;
            }

            if (!checker.CheckConditionTargetStack(damageInfo.TargetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditional(damageInfo.TargetVital))
            {
                return false;
            }

            if (!checker.CheckCritical(damageInfo.IsCritical))
            {
                return false;
            }

            // DamageIndex is used by both the trigger-time check and the damage-index check.
            if (!checker.CheckTriggerTime(damageInfo.DamageIndex))
            {
                return false;
            }

            if (!checker.CheckAttackOrder(damageInfo.AttackOrder))
            {
                return false;
            }

            if (!checker.CheckDamageIndex(damageInfo.DamageIndex))
            {
                return false;
            }

            if (!checker.TryTriggerTargetLayer(damageInfo.TargetVital))
            {
                return false;
            }


            if (!checker.TryTriggerTargetCharacter(damageInfo.TargetCharacter))
            {
                return false;
            }


            if (!checker.TryTriggerAttackerLayer(damageInfo.Attacker))
            {
                return false;
            }


            if (!checker.TryTriggerAttackerCharacter(damageInfo.Attacker))
            {
                return false;
            }


            // Maps the attack's method to a trigger kind. The passive fires only if the trigger
            // set contains that kind.
            PassiveTriggerAttackMethods attackMethod = checker.ConvertAttackMethodToPassiveTrigger(damageInfo);
            if (!checker.ContainsTriggerWithLog(attackMethod))
            {
                return false;
            }


            // CheckCharge comes last, so it is reached only after every other condition has
            // passed.
            if (!entity.CheckCharge())
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            if (entity != null)
            {
                // ResultDamage is set as the reference value before Execute so the entity can use
                // the damage of this attack.
                entity.SetCustomReferenceValue(damageInfo.ResultDamage);
                entity.Execute(damageInfo);
            }

            base.Execute();
        }

        public override void ReverseExecute()
        {
            if (entity != null)
            {
                entity.ReverseExecute();
            }
        }
    }
}
