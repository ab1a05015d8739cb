/*
 * Holds the owner-based checks and the targetless Execute and ReverseExecute for a passive that
 * registers no event handler of its own. It runs only when its TryExecute and Execute are called
 * from outside.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnExecute : PassiveTriggerReceiver
    {
        /// <summary>
        /// The first failing check returns false. CheckCharge is reached only when the weapon,
        /// stack, buff and general conditions all pass.
        /// </summary>
        public override bool TryExecute()
        {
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

            if (!checker.CheckConditionOwnerBuff(owner))
            {
                return false;
            }

            if (checker.CheckIgnoreOwnerBuff(owner)) //@TAG_IGNORE_OWNER_BUFF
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
            // The entity is called without a target, and base.Execute runs either way.
            if (entity != null)
            {
                entity.Execute();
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
