/*
 * Restores the player to full health each time a player character spawns, after an optional delay.
 * Heal adds the maximum health only when current health is below the maximum, and does nothing
 * when no player character exists.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
    public class PlayerHealthInitializer : XBehaviour
    {
        public float DelayTimeForHeal;

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        private void OnPlayerCharacterSpawned()
        {
            // Any delay that is not positive, including a negative one, heals within the same
            // call.
            if (DelayTimeForHeal > 0f)
            {
                CoroutineNextTimer(DelayTimeForHeal, Heal);
            }
            else
            {
                Heal();
            }
        }

        private void Heal()
        {
            if (CharacterManager.playerCharacter != null)
            {
                if (!CharacterManager.playerCharacter.MyVital.health.CheckCurrentValueIsMax())
                {
                    CharacterManager.playerCharacter.MyVital.health.Heal(CharacterManager.playerCharacter.MyVital.MaxHealth);
                }
            }
        }
    }
} // ObmeRix
