/*
 * Runs a passive whenever a buff is added to or removed from a monster or the player character.
 * Each event handler stores the character the event concerns in targetCharacter, then asks
 * TryExecute whether every condition holds. If they all hold, Execute applies the entity to that
 * character; otherwise ReverseExecute runs when the passive data enables it. The buff ID carried
 * by the events is not used. Register and Unregister add and remove the same four subscriptions,
 * so they must be called in pairs.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnCharacterBuffAdded : PassiveTriggerReceiver
    {
        /// <summary>
        /// Character the latest event concerns. Every event overwrites it before TryExecute and
        /// Execute read it, so both methods act on whichever event arrived last.
        /// </summary>
        private Character targetCharacter;

        public override void Register()
        {
            base.Register();

            // Added and removed events go to the same handler, so a removal runs the full check
            // rather than undoing the effect.
            GlobalEvent<SID, int>.Register(GlobalEventType.MONSTER_CHARACTER_BUFF_ADDED, OnGlobalEvent);
            GlobalEvent<SID, int>.Register(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED, OnGlobalEvent);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();

            GlobalEvent<SID, int>.Unregister(GlobalEventType.MONSTER_CHARACTER_BUFF_ADDED, OnGlobalEvent);
            GlobalEvent<SID, int>.Unregister(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED, OnGlobalEvent);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        private void OnGlobalEvent(SID sid, int buffTID)
        {
            // If Find returns null, the null check in TryExecute rejects the event.
            targetCharacter = CharacterManager.Instance.Find(sid);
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

        private void OnGlobalEvent(int buffTID)
        {
            // Player events carry no SID, so the target is the player character itself.
            targetCharacter = CharacterManager.playerCharacter;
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

        /// <summary>
        /// Checks run in order and the first failure returns false. The null check on
        /// targetCharacter must stay ahead of every check that reads MyVital from it. CheckCharge
        /// is last, so it is reached only when every other condition has passed.
        /// </summary>
        public override bool TryExecute()
        {
            if (!base.TryExecute())
            {
                return false;
            }

            if (targetCharacter == null)
            {
                return false;
            }

            if (!checker.TryTriggerTargetLayer(targetCharacter.MyVital))
            {
                return false;
            }

            if (!checker.TryTriggerTargetCharacter(targetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditional(targetCharacter.MyVital))
            {
                return false;
            }

            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerBuff(owner))
            {
                return false;
            }

            // Unlike the checks around it, a true result here rejects the trigger.
            if (checker.CheckIgnoreOwnerBuff(owner)) //@TAG_IGNORE_OWNER_BUFF
            {
                return false;
            }

            if (!checker.CheckConditionTargetBuff(targetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditionTargetStateEffectCount(targetCharacter))
            {
                return false;
            }

            if (!entity.CheckCharge())
            {
                return false;
            }


            return true;
        }

        public override void Execute()
        {
            // Execute is public and can be called without an event, so the target is checked
            // again. base.Execute runs even when the entity call is skipped.
            if (entity != null && targetCharacter != null)
            {
                entity.Execute(targetCharacter);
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
