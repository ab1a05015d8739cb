/*
 * Runs a passive when a character collides with a wall, but only for collisions whose FVNames
 * value equals the passive data's ConditionTargetFV. The handler stores the colliding character
 * and filters by that value. It then runs TryExecute and, depending on the result, either Execute
 * on the character or, if enabled, ReverseExecute.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnCharacterCollideWithWall : PassiveTriggerReceiver
    {
        private Character targetCharacter;

        public override void Register()
        {
            base.Register();

            GlobalEvent<SID, FVNames>.Register(GlobalEventType.CHARACTER_COLLIDE_WITH_WALL, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();

            GlobalEvent<SID, FVNames>.Unregister(GlobalEventType.CHARACTER_COLLIDE_WITH_WALL, OnGlobalEvent);
        }

        private void OnGlobalEvent(SID SID, FVNames fvName)
        {
            // The target is stored before the FV filter, so a non-matching event still replaces
            // targetCharacter.
            targetCharacter = CharacterManager.Instance.Find(SID);

            // A mismatch returns early and triggers nothing, not even ReverseExecute.
            if (passiveData.ConditionTargetFV != fvName)
            {
                return;
            }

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
        /// Short-circuit chain with no owner-buff, ignore-buff or state-effect checks. The null
        /// check must stay ahead of the MyVital reads.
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

            if (!checker.CheckConditional(targetCharacter.MyVital))
            {
                return false;
            }

            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            if (!checker.CheckConditionTargetBuff(targetCharacter))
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

            if (!entity.CheckCharge())
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            // A null entity or target skips the entity call, but base.Execute still runs.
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
