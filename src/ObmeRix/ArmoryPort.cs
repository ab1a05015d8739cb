/*
 * Operating this port sets the animator's Character float to the current character TID modulo 10
 * (for example, TID 12 gives 2). It also hides the player, locks input and sends
 * COMMAND_MOVE_NEXT_STAGE two seconds later; input is not unlocked here.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class ArmoryPort : MapObject
    {
        public override void Operate()
        {
            if (_animator != null)
            {
                int iCharacter = GameApp.data.character.CurrentCharacterTID % 10;
                _animator.UpdateAnimatorFloat("Character", iCharacter);
            }

            base.Operate();
            DisablePlayerCharacterRenderer();
            GameOption.LockCharacterInput();

            StartXCoroutine(ProcessMoveNextStage());
        }

        private void DisablePlayerCharacterRenderer()
        {
            if (CharacterManager.playerCharacter != null)
            {
                CharacterManager.playerCharacter.DisableRenderer();
            }
        }

        private IEnumerator ProcessMoveNextStage()
        {
            yield return new WaitForSeconds(2.0f);

            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }
    }
}
