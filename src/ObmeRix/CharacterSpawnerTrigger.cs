/*
 * Starts up to SpawnCount of its child room spawners, in random order, when it is operated. The
 * spawners are collected at init. A deck of their indices is built once and reshuffled on every
 * operate.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CharacterSpawnerTrigger : MapObject
    {
        public int SpawnCount = 1;

        private CharacterSpawnerInRoom[] spawners;
        private Deck<int> deck;

        protected override void OnInit()
        {
            base.OnInit();

            spawners = GetComponentsInChildren<CharacterSpawnerInRoom>();
        }

        public override void Operate()
        {
            base.Operate();

            CreateDeck();
            ShuffleDeck();

            int cnt = spawners.Length;
            int remaining = SpawnCount;
            for (int i = 0; i < cnt; i++)
            {
                int pick = deck.Get(i);
                // Picks past the spawner count are skipped. A spawner whose TrySpawn fails is
                // passed over and the next one is tried.
                if (spawners.Length <= pick)
                {
                    continue;
                }

                if (spawners[pick].TrySpawn())
                {
                    spawners[pick].StartSpawn();

                    // The walk stops at the last success it needs. A SpawnCount of 0 or 1 both
                    // allow one spawn, and SpawnCount 2 stops after the second success.
                    if (remaining > 1)
                    {
                        remaining -= 1;
                    }
                    else
                    {
                        remaining = 0;
                        break;
                    }
                }
            }
        }

        private void CreateDeck()
        {
            if (deck == null)
            {
                deck = new Deck<int>();

                for (int i = 0; i < spawners.Length; i += 1)
                {
                    deck.Add(i);
                }
            }
        }

        private void ShuffleDeck()
        {
            if (deck != null)
            {
                deck.Shuffle();
            }
        }
    }
}
