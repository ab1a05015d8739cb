/*
 * Inserts a configured buff into the player character once the player spawns. RegisterGlobalEvent
 * subscribes to the player-spawned event only when IsPlayer is set. The handler then caches the
 * player in owner and inserts BuffName unless it is None. Unregistering follows the same IsPlayer
 * test, so the flag should not change between the two calls.
 */
using UnityEngine;

namespace ObmeRix.Develop
{
    public class BuffDeveloper : XBehaviour
    {
        public bool IsPlayer;
        public BuffNames BuffName;

        /// <summary>
        /// Set only by the spawn handler, so it stays null until a player spawn arrives; until then
        /// AddBuff does nothing.
        /// </summary>
        private Character owner;

        public override void AutoNaming()
        {
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (IsPlayer)
            {
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (IsPlayer)
            {
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            }
        }

        private void OnPlayerCharacterSpawned()
        {
            if (IsPlayer)
            {
                owner = CharacterManager.playerCharacter;
            }

            if (BuffName != BuffNames.None)
            {
                AddBuff();
            }
        }

        private void AddBuff()
        {
            if (owner != null)
            {
                owner.buffSystem.Insert(BuffName);
            }
        }
    }
}
