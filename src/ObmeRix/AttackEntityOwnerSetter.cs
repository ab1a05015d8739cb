/*
 * Binds one AttackEntity to the player character: each time the global PLAYER_CHARACTER_SPAWNED
 * event fires, the entity's owner is set to CharacterManager.playerCharacter. This keeps the owner
 * current across respawns.
 */
using UnityEngine;

namespace ObmeRix
{
    public class AttackEntityOwnerSetter : XBehaviour
    {
        public AttackEntity AttackEntity;

        protected override void RegisterGlobalEvent()
        {
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        private void OnPlayerCharacterSpawned()
        {
            AttackEntity.SetOwner(CharacterManager.playerCharacter);
        }
    }
}
