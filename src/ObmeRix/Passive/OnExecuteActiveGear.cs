/*
 * Runs a passive each time the player's active gear is executed.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnExecuteActiveGear : PassiveTriggerReceiver
    {
        public override void Register()
        {
            base.Register();

            GlobalEvent.Register(GlobalEventType.PLAYER_GEAR_ACTIVE_EXECUTE, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();

            GlobalEvent.Unregister(GlobalEventType.PLAYER_GEAR_ACTIVE_EXECUTE, OnGlobalEvent);
        }

        /// <summary>
        /// A failed check leads to ReverseExecute only when the passive data enables it.
        /// </summary>
        private void OnGlobalEvent()
        {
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
        /// Only the base checks apply. No weapon, buff, stack or charge check is made here.
        /// </summary>
        public override bool TryExecute()
        {
            if (!base.TryExecute())
            {
                return false;
            }

            return true;
        }

        public override void Execute()
        {
            // The entity runs without a target, and base.Execute runs even when the entity is
            // null.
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
