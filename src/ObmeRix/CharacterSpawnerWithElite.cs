/*
 * Builds an elite counterpart for each candidate of the sibling character spawner and hands that
 * parallel array to it through SetElites. ConvertMonsters runs only when called, after OnInit has
 * resolved Owner, SpawnEntity and Spawner.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CharacterSpawnerWithElite : XBehaviour, ICharacterSpawnerModifier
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

            // Same length as Monsters, so each index lines up with its original candidate.
            var elites = new CharacterNames[Spawner.Monsters.Length];

            for (int i = 0; i < Spawner.Monsters.Length; i++)
            {
                var name = Spawner.Monsters[i];
                // None entries are skipped, which leaves that slot at the enum's default value
                // instead of a converted name.
                if (name == CharacterNames.None)
                {
                    continue;
                }

                elites[i] = EnumConverter.MonsterToElite(name);
            }

            // The Monsters array itself is left unchanged. Only the elite list is handed over.
            Spawner.SetElites(elites);
        }
    }
}
