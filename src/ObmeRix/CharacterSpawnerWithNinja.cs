/*
 * Adds ninja summons to the sibling character spawner according to the owning player's stats and
 * sets how many may exist. OnInit resolves Owner, SpawnEntity and Spawner. For a player owner,
 * ConvertMonsters reruns when the player character spawns and when any of the four ninja stats is
 * updated or added. ConvertMonsters validates its references, then SetSpawnCharacters appends each
 * ninja whose summon stat the owner has, and SetSpawnMaxCount derives the cap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class CharacterSpawnerWithNinja : XBehaviour, ICharacterSpawnerModifier
    {
        public Character Owner;
        public AttackSpawnEntity SpawnEntity;

        public CharacterSpawnerInCharacter Spawner;

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }

            if (SpawnEntity == null)
            {
                SpawnEntity = ComponentEx.FindFirstParentCompnent<AttackSpawnEntity>(this);
            }

            if (Spawner == null)
            {
                Spawner = GetComponent<CharacterSpawnerInCharacter>();
            }
        }

        /// <summary>
        /// Registration happens only when Owner is set and is a player. For other owners the
        /// candidates change only through direct calls to ConvertMonsters.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (Owner != null)
            {
                if (Owner.Type == CharacterTypes.Player)
                {
                    GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
                    GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED,
                        OnPlayerCharacterStatUpdated);
                    GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED,
                        OnPlayerCharacterStatUpdated);
                }
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (Owner != null)
            {
                if (Owner.Type == CharacterTypes.Player)
                {
                    GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED,
                        OnPlayerCharacterStatUpdated);
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED,
                        OnPlayerCharacterStatUpdated);
                }
            }
        }

        /// <summary>
        /// Rebuilds the candidates and cap whenever the player-spawned global event fires.
        /// </summary>
        private void OnPlayerCharacterSpawned()
        {
            ConvertMonsters();
        }

        /// <summary>
        /// Only the three summon stats and the ninja max count trigger a rebuild. Other stats are
        /// ignored.
        /// </summary>
        private void OnPlayerCharacterStatUpdated(StatNames statName)
        {
            switch (statName)
            {
                case StatNames.SummonMeleeNinja:
                case StatNames.SummonNinjaMaxCount:
                case StatNames.SummonRangeNinja:
                case StatNames.SummonDashNinja:
                    ConvertMonsters();
                    break;
            }
        }

        public void ConvertMonsters()
        {
            if (Owner == null)
            {
                Log.Error("Owner is null. {0}", this.GetHierarchyPath());
                return;
            }

            if (Spawner == null)
            {
                Log.Error("Spawner is null. {0}", this.GetHierarchyPath());
                return;
            }

            if (Spawner.Monsters == null || Spawner.Monsters.Length == 0)
            {
                Log.Error("Spawner` Candidates are null or length is zero. {0}", this.GetHierarchyPath());
                return;
            }

            // Candidates are set before the max count, so SetSpawnMaxCount reads Spawner.Monsters
            // after SetMonsters has been applied.
            SetSpawnCharacters();
            SetSpawnMaxCount();
        }

        private void SetSpawnCharacters()
        {
            // Starts from a copy of the current candidates, so existing entries and their order
            // are kept and ninjas are only appended.
            var spawnCharacterDatas = new List<CharacterNames>();
            spawnCharacterDatas.AddRange(Spawner.Monsters);

            bool isContainsMeleeNinja = false;
            bool isContainsRangeNinja = false;
            bool isContainsDashNinja = false;

            // Records which ninja types are already candidates, so none of them is appended a
            // second time.
            for (int i = 0; i < Spawner.Monsters.Length; i++)
            {
                if (Spawner.Monsters[i] == CharacterNames.MeleeNinja)
                {
                    isContainsMeleeNinja = true;
                }
                else if (Spawner.Monsters[i] == CharacterNames.RangeNinja)
                {
                    isContainsRangeNinja = true;
                }
                else if (Spawner.Monsters[i] == CharacterNames.DashNinja)
                {
                    isContainsDashNinja = true;
                }
            }

            if (!isContainsMeleeNinja)
            {
                // Only the presence of the stat key matters here, not its value.
                if (Owner.statSystem.ContainsKey(StatNames.SummonMeleeNinja))
                {
                    spawnCharacterDatas.Add(CharacterNames.MeleeNinja);
                }
            }

            if (!isContainsRangeNinja)
            {
                if (Owner.statSystem.ContainsKey(StatNames.SummonRangeNinja))
                {
                    spawnCharacterDatas.Add(CharacterNames.RangeNinja);
                }
            }

            if (!isContainsDashNinja)
            {
                if (Owner.statSystem.ContainsKey(StatNames.SummonDashNinja))
                {
                    spawnCharacterDatas.Add(CharacterNames.DashNinja);
                }
            }

            // Example: candidates [MeleeNinja], with an owner holding SummonRangeNinja and
            // SummonDashNinja, become [MeleeNinja, RangeNinja, DashNinja].
            Spawner.SetMonsters(spawnCharacterDatas.ToArray());
        }

        /// <summary>
        /// The cap depends only on a MeleeNinja being among the candidates. With one present and a
        /// SummonNinjaMaxCount of 2, the cap is 3; without one it stays 1, even if other ninjas are
        /// present.
        /// </summary>
        private void SetSpawnMaxCount()
        {
            int maxCount = 1;

            for (int i = 0; i < Spawner.Monsters.Length; i++)
            {
                if (Spawner.Monsters[i] == CharacterNames.MeleeNinja)
                {
                    maxCount = 1 + StatEx.FindValueToInt(StatNames.SummonNinjaMaxCount, Owner);
                    break;
                }
            }

            Spawner.SetMaxCount(maxCount);
        }
    }
}
