/*
 * An elevator map object that unlocks when it spawns, locks and unlocks its sensor along with
 * itself, and sends the next-stage command when its operate animation state ends.
 */
using UnityEngine;

namespace ObmeRix
{
    public class Elevator : MapObject
    {
        public override void Spawn()
        {
            base.Spawn();
            Unlock();
        }

        public override void OnAnimatorOperateStateExit()
        {
            base.OnAnimatorOperateStateExit();
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }

        public override void Lock()
        {
            base.Lock();
            if (_sensor != null)
            {
                _sensor.Lock();
            }
        }

        public override void Unlock()
        {
            base.Unlock();
            if (_sensor != null)
            {
                _sensor.Unlock();
            }
        }
    }
}
