/*
 * Binds the player's mana to this HUD bar on every player spawn event. It registers on start and
 * unregisters on release, and ignores the event when no player character exists.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class HUDPlayerManaProgressBar : UIProgressBar
    {
        protected override void OnStart()
        {
            base.OnStart();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected void OnPlayerCharacterSpawned()
        {
            if (CharacterManager.playerCharacter != null)
            {
                CharacterManager.playerCharacter.MyVital.mana.SetProgressBar(this);
                CharacterManager.playerCharacter.MyVital.mana.RefreshProgressBar();
            }
        }
    }
}
