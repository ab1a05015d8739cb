/*
 * Keeps the sibling character spawner's maximum count in step with the owning player's
 * avatar-count stat. OnInit fills Owner and SpawnEntity from the nearest parents and Spawner from
 * this object. ConvertMonsters reads the Spawner's candidates and pushes a new max count. For a
 * player owner it reruns whenever the JennyAvatarMaxCount stat is updated or added.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CharacterSpawnerWithAvatar : XBehaviour, ICharacterSpawnerModifier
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
        /// Subscribes only when Owner is already set and is a player. With a null or non-player
        /// owner nothing is registered, and ConvertMonsters runs only when called directly.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (Owner != null)
            {
                if (Owner.Type == CharacterTypes.Player)
                {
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
                    // Unregistration mirrors registration, using the same owner type check.
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED,
                        OnPlayerCharacterStatUpdated);
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED,
                        OnPlayerCharacterStatUpdated);
                }
            }
        }

        private void OnPlayerCharacterStatUpdated(StatNames statName)
        {
            if (statName == StatNames.JennyAvatarMaxCount)
            {
                ConvertMonsters();
            }
        }

        public void ConvertMonsters()
        {
            // Each missing piece logs an error with this object's hierarchy path and leaves the
            // spawner's current max count untouched.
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

            // Without a JennyAvatar candidate the max stays 1. With one, it is 1 plus the owner's
            // stat, so a stat of 2 gives 3.
            int maxCount = 1;

            for (int i = 0; i < Spawner.Monsters.Length; i++)
            {
                if (Spawner.Monsters[i] == CharacterNames.JennyAvatar)
                {
                    maxCount = 1 + StatEx.FindValueToInt(StatNames.JennyAvatarMaxCount, Owner);
                    break;
                }
            }

            Spawner.SetMaxCount(maxCount);
        }
    }
}
