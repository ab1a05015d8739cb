/*
 * Runs a passive when a stack is added to, leveled up on or removed from a player or monster
 * character. Add and level-up events record the character's SID in targets, and removal events
 * drop it. Both kinds of event then run the same TryExecute and Execute path. Execute can set the
 * entity's level from the number of tracked targets or from the stack's count on the target,
 * depending on the passive data. targets, stackName and targetCharacter are shared between the
 * handlers and Execute, so each event overwrites what the previous one left.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnCharacterStackUpdated : PassiveTriggerReceiver
    {
        /// <summary>
        /// Distinct SIDs of characters that have gained a stack and not yet lost one. No SID
        /// appears twice. Example: stacks added on monsters A and B, then removed from A, leave one
        /// entry, so with UseLevelByStackedTargets the entity gets level 1.
        /// </summary>
        private List<SID> targets = new List<SID>();
        /// <summary>
        /// Name of the stack from the latest event. Execute uses it to look up the stack count on
        /// the target.
        /// </summary>
        private StackNames stackName;
        private Character targetCharacter;

        public override void Register()
        {
            base.Register();

            if (passiveData.TriggerTargetLayer == GameMasks.Player)
            {
                GlobalEvent<StackNames>.Register(GlobalEventType.PLAYER_CHARACTER_STACK_ADDED, OnGlobalEvent);
                GlobalEvent<StackNames>.Register(GlobalEventType.PLAYER_CHARACTER_STACK_LEVELUP, OnGlobalEvent);
                // Removal goes to the reverse handler, which shrinks targets before checking.
                GlobalEvent<StackNames>.Register(GlobalEventType.PLAYER_CHARACTER_STACK_REMOVED, OnReverseGlobalEvent);
            }
            else if (passiveData.TriggerTargetLayer == GameMasks.Monster)
            {
                GlobalEvent<SID, StackNames>.Register(GlobalEventType.MONSTER_CHARACTER_STACK_ADDED, OnGlobalEvent);
                GlobalEvent<SID, StackNames>.Register(GlobalEventType.MONSTER_CHARACTER_STACK_LEVELUP, OnGlobalEvent);
                GlobalEvent<SID, StackNames>.Register(GlobalEventType.MONSTER_CHARACTER_STACK_REMOVED, OnReverseGlobalEvent);
            }
            else
            {
                Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
            }
        }

        public override void Unregister()
        {
            base.Unregister();

            if (passiveData.TriggerTargetLayer == GameMasks.Player)
            {
                GlobalEvent<StackNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STACK_ADDED, OnGlobalEvent);
                GlobalEvent<StackNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STACK_LEVELUP, OnGlobalEvent);
                GlobalEvent<StackNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STACK_REMOVED, OnReverseGlobalEvent);
            }
            else if (passiveData.TriggerTargetLayer == GameMasks.Monster)
            {
                GlobalEvent<SID, StackNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STACK_ADDED, OnGlobalEvent);
                GlobalEvent<SID, StackNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STACK_LEVELUP, OnGlobalEvent);
                GlobalEvent<SID, StackNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STACK_REMOVED, OnReverseGlobalEvent);
            }
            else
            {
                Log.Error("receiver를 설정하지 못했습니다. {0}", passiveData.Name.ToLogString());
            }
        }

        /// <summary>
        /// Player events carry no SID, so the owner's SID is used. This treats the owner as the
        /// character whose stack changed.
        /// </summary>
        private void OnGlobalEvent(StackNames stackName)
        {
            OnGlobalEvent(owner.SID, stackName);
        }
        private void OnGlobalEvent(SID sid, StackNames stackName)
        {
            targetCharacter = CharacterManager.Instance.Find(sid);
            this.stackName = stackName;
            // The target is recorded before the checks run, so targets grows even when TryExecute
            // then fails.
            RegisterTarget();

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

        private void OnReverseGlobalEvent(StackNames stackName)
        {
            OnReverseGlobalEvent(owner.SID, stackName);
        }
        /// <summary>
        /// A removal still goes through TryExecute and can Execute. ReverseExecute runs only if the
        /// checks fail and reverse execution is enabled.
        /// </summary>
        private void OnReverseGlobalEvent(SID sid, StackNames stackName)
        {
            targetCharacter = CharacterManager.Instance.Find(sid);
            this.stackName = stackName;
            // Removing first means the last removal leaves targets empty, so with
            // UseLevelByStackedTargets TryExecute fails at once.
            UnregisterTarget();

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
            // Tested before the base checks, so an empty target list rejects without running them
            // when level comes from stacked targets.
            if (passiveData.UseLevelByStackedTargets && targets.Count == 0)
            {
                return false;
            }

            if (!base.TryExecute())
            {
                return false;
            }

            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerStack(owner))
            {
                return false;
            }

            if (!checker.CheckConditionTargetStack(targetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditionOwnerBuff(owner))
            {
                return false;
            }

            if (checker.CheckIgnoreOwnerBuff(owner)) //@TAG_IGNORE_OWNER_BUFF
            {
                return false;
            }

            if (!checker.CheckConditionTargetBuff(targetCharacter))
            {
                return false;
            }

            if (!checker.CheckConditional(null))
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
            if (entity != null)
            {
                // The reference value is reset to 0 on every run, since stack events carry no
                // amount.
                entity.SetCustomReferenceValue(0);
                // UseLevelByStackedTargets wins when both flags are set. Example: with only the
                // count flag set and the stack at count 3 on the target, the entity runs at level
                // 3.
                if (passiveData.UseLevelByStackedTargets)
                {
                    entity.SetLevel(targets.Count);
                }
                else if (passiveData.UseLevelByStackCount)
                {
                    StackEntity stackEntity = targetCharacter.stackSystem.Find(stackName);
                    // If the target has no such stack, the entity's level is left unchanged.
                    if (stackEntity != null)
                    {
                        entity.SetLevel(stackEntity.Count);
                    }
                }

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

        /// <summary>
        /// Does nothing for a null target and keeps each SID only once.
        /// </summary>
        private void RegisterTarget()
        {
            if (targetCharacter != null)
            {
                if (!targets.Contains(targetCharacter.SID))
                {
                    targets.Add(targetCharacter.SID);
                }
            }
        }

        /// <summary>
        /// Does nothing for a null target or for an SID not in the list.
        /// </summary>
        private void UnregisterTarget()
        {
            if (targetCharacter != null)
            {
                if (targets.Contains(targetCharacter.SID))
                {
                    targets.Remove(targetCharacter.SID);
                }
            }
        }
    }
}
