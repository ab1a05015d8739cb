/*
 * Teleport map object that moves the player to the next stage. Locking only sets the lock flag.
 * Entering while locked removes the interaction; entering while unlocked calls Spawn. Unlock
 * restores the prompt if the player is already in range. Operate sets the animator parameters,
 * locks input, reports the Teleport mission and hides the player. Leaving the Operate state sends
 * COMMAND_MOVE_NEXT_STAGE.
 */
using ObmeRix.ProCamera;
using UnityEngine;

namespace ObmeRix
{
    public class StageTeleport : MapObject
    {
        public override void AutoGetComponents()
        {
            StagePort parent = this.FindFirstParentCompnent<StagePort>();
            // The animator comes from the children of the enclosing StagePort, not from this
            // object's own hierarchy.
            _animator = parent.GetComponentInChildren<MapObjectAnimator>();
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            if (_isLocked)
            {
                // The base enter may have spawned an interaction; it is removed again while
                // locked.
                _sensor.DespawnInteraction();
                return;
            }

            Spawn();
        }

        public override void Lock()
        {
            // Sets only the flag and skips the base Lock.
            _isLocked = true;
        }

        public override void Unlock()
        {
            base.Unlock();

            // The player may already be inside the sensor when unlocking, so the prompt is spawned
            // without waiting for a new enter.
            if (_sensor != null && _sensor.DetectPlayerSensor() && _sensor.TrySpawnInteraction())
            {
                _sensor.SpawnInteraction();
            }

            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_UPDATE, BattleMissions.Teleport);
        }

        public override bool TryOperate(Character character)
        {
            if (base.TryOperate(character))
            {
                return true;
            }

            return false;
        }

        public override void Operate()
        {
            if (_animator != null)
            {
                // The last digit of the current character TID selects the Character value: TID
                // 1023 gives 3.
                float floor = GameApp.data.character.CurrentCharacterTID % 10;
                _animator.UpdateAnimatorFloat("Character", floor);
                _animator.UpdateAnimatorBool("IsOperatedTeleport", true);
            }

            GameOption.LockCharacterInput();

            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.Teleport);

            DespawnSensorInteractions();

            // DisablePlayerRenderer is handed to CoroutineNextFrame rather than called directly.
            CoroutineNextFrame(DisablePlayerRenderer);
        }

        private void DisablePlayerRenderer()
        {
            if (CharacterManager.playerCharacter != null)
            {
                CharacterManager.playerCharacter.DisableRenderer();
            }
        }

        public override void OnAnimatorOperateStateExit()
        {
            // Does not call the base; leaving the Operate state only requests the next stage.
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }
    }
}
