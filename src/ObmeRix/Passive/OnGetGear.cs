/*
 * Runs a passive whenever the player gains or loses a gear item. Both events go through the same
 * logic: the gear ID and level are ignored, and TryExecute applies only the base checks. Execute
 * then runs the entity without a target.
 */
using UnityEngine;


namespace ObmeRix.Passive
{
    public class OnGetGear : PassiveTriggerReceiver
    {
        public override void Register()
        {
            base.Register();

            // Two overloads of OnGlobalEvent match the two event signatures, and additions and
            // removals are handled alike.
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_GEAR_ADDED, OnGlobalEvent);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_GEAR_REMOVED, OnGlobalEvent);
        }

        public override void Unregister()
        {
            base.Unregister();

            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_GEAR_ADDED, OnGlobalEvent);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_GEAR_REMOVED, OnGlobalEvent);
        }

        /// <summary>
        /// gearTID and gearLevel are unused, so every gear addition triggers regardless of which
        /// gear it was.
        /// </summary>
        private void OnGlobalEvent(int gearTID, int gearLevel)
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
        /// A removal is not a reverse: it runs Execute when the checks pass, just like an addition.
        /// </summary>
        private void OnGlobalEvent(int gearTID)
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
        /// Only the base checks apply. No weapon, buff, stack or charge check is made.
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
