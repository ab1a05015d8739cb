/*
 * Holds a snapshot of the player's current health, barrier and mana, copied from a Vital by Save;
 * a non-zero health is what marks a snapshot as stored.
 */
using UnityEngine;

namespace ObmeRix.Data.Game
{
    [System.Serializable]
    public class GameDataVital
    {
        public int CurrentHealth;
        public int CurrentBarrier;
        public int CurrentMana;

        public bool CheckSaved()
        {
            return CurrentHealth != 0;
        }

        public void RemoveIngameData()
        {
            // Zeroing health is what makes CheckSaved report false afterwards.
            CurrentHealth = 0;
            CurrentBarrier = 0;
            CurrentMana = 0;
        }

        public void Save(Vital vital)
        {
            if (vital.health != null)
            {
                // Negative values are stored as 0, and a null component keeps its previous value.
                CurrentHealth = Mathf.Max(vital.health.Current, 0);
            }

            if (vital.barrier != null)
            {
                CurrentBarrier = Mathf.Max(vital.barrier.Current, 0);
            }

            if (vital.mana != null)
            {
                CurrentMana = Mathf.Max(vital.mana.Current, 0);
            }
        }

        public static GameDataVital CreateDefault()
        {
            // Health 0 means a new record reads as not saved, even though mana starts at 100.
            return new GameDataVital()
            {
                CurrentHealth = 0,
                CurrentBarrier = 0,
                CurrentMana = 100,
            };
        }
    }
}
