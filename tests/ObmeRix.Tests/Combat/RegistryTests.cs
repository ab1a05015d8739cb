using System.Linq;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The registries every search for a target goes through (jobs-combat2 F).
    public class RegistryTests : Combat2Test
    {
        // The same objects, in whatever order the registry keeps them (it sorts characters for drawing).
        static void Found(Component[] expected, System.Collections.Generic.IEnumerable<Component> found)
        {
            // Sorting both sides by instance ID compares them as sets.
            Assert.Equal(expected.OrderBy(c => c.GetInstanceID()), found.OrderBy(c => c.GetInstanceID()));
        }

        // Spawned characters (the player, his Bit and the three monsters) are registered with their vitals; area and
        // world searches find them by type (an elite counts as a monster), by collider and SID; an invulnerable or
        // despawned one is no longer found. (The monsters stand out of sight of the player, where they stay.)
        [Fact]
        public void SpawnedCharactersAreFoundByAreaTypeColliderAndSidUntilDespawned()
        {
            StartStage();
            MonsterCharacter near = SpawnMonster(CharacterNames.RedHairRat, 9.5f);
            MonsterCharacter elite = SpawnMonster(CharacterNames.RedHairRatElite, 11f);
            MonsterCharacter far = SpawnMonster(CharacterNames.RedHairRat, 13.5f);
            // Thirty frames let the spawned monsters register.
            Step(30);
            CharacterManager characters = CharacterManager.Instance;
            VitalManager vitals = VitalManager.Instance;
            // From this point, 8 ahead, the rats are 1.5, 3 and 5.5 away.
            Vector3 at = Player.position + new Vector3(8f, 0f, 0f);

            Assert.Equal(5, characters.CharacterCount);
            Assert.Equal(3, vitals.GetMonsterVitalCount());
            // An 8 × 3 box reaches 4 either side, which takes in the rats at 1.5 and 3 but not
            // 5.5.
            Found(new Component[] { near, elite }, characters.FindInArea(at, new Vector2(8f, 3f), CharacterTypes.Monster));
            Found(new Component[] { elite }, characters.FindInArea(at, new Vector2(8f, 3f), CharacterTypes.Elite));
            // A radius of 2 takes in only the rat at 1.5.
            Found(new Component[] { near }, characters.FindInArea(at, 2f, CharacterTypes.Monster));
            // A ring from 5 to 9 takes in only the rat at 5.5.
            Found(new Component[] { far }, characters.FindInArea(at, 5f, 9f, new[] { CharacterTypes.Monster }));
            Found(new Component[] { near, elite, far }, characters.FindInWorld(CharacterTypes.Monster, true));
            Assert.Same(elite, characters.Find(elite.boxCollider2D));
            Assert.Same(far, characters.Find(far.SID));

            LayerMask monsterMask = GameLayer.ConvertMask(GameMasks.Monster);
            Assert.Same(near.MyVital, vitals.Find(near.MyVital.vitalCollider.boxCollider2D, monsterMask));
            Assert.Null(vitals.Find(Player.MyVital.vitalCollider.boxCollider2D, monsterMask));
            // This one compares in order, nearest first.
            Assert.Equal(new[] { near.MyVital, elite.MyVital }, vitals.FindInArea(at, 4f, monsterMask));

            near.buffSystem.Insert(BuffNames.Invulnerability);
            Found(new Component[] { elite }, characters.FindInArea(at, new Vector2(8f, 3f), CharacterTypes.Monster));

            // Killed and gone: its Suicide clip ends in Dead, which despawns it out of both registries.
            far.MyVital.Suicide();
            StepWhile(120, () => far.gameObject.activeSelf);
            // The vital registry is refreshed before it is counted.
            vitals.Refresh();
            Assert.Equal(4, characters.CharacterCount);
            Assert.Null(characters.Find(far.SID));
            Assert.Equal(2, vitals.GetMonsterVitalCount());

            vitals.SuicideAllMonster();
            Assert.True(near.IsDied && elite.IsDied);
        }
    
        // A monster looks for a target of its data's type each second in its detect box; walking into the box sets
        // the player as its target at once (trigger enter), walking out of it drops the target.
        [Fact]
        public void MonsterTargetsThePlayerWhoComesIntoItsDetectBoxAndLosesItOutside()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 9f);
            // From 9 away, 90 frames (more than one search) find no target.
            Step(90);
            Assert.Null(monster.TargetVital);

            Input.SetKey(KeyCode.RightArrow, true);
            // Stops on the first frame the target is set.
            for (int i = 0; i < 60 && monster.TargetVital == null; i++)
            {
                Step(1);
            }
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.Same(Player.MyVital, monster.TargetVital);
            // The target is set with the rat about 6 ahead, at the edge of its box.
            Assert.InRange(monster.position.x - Player.position.x, 5.5f, 6.5f);

            Hold(KeyCode.LeftArrow, 40);
            Assert.Null(monster.TargetVital);
        }
    }
}
