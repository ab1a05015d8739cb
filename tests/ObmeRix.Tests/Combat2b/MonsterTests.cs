using System.Collections.Generic;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // Monsters in the stage (jobs-combat2 G, E, I): spawned by a stage spawner, their life cycle, the risk traits
    // and elite buffs they get, and the movement patterns their behaviour tree orders.
    public class MonsterTests : Combat2bTest
    {
        [Fact]
        public void StageSpawnerSpawnsItsMonsterAfterTheSpawnEffectAndCompletesWhenItDies()
        {
            PlayerCharacter player = StartStage();
            List<SID> spawned = Listen<SID>(GlobalEventType.MONSTER_CHARACTER_SPAWNED);
            CharacterSpawnerInStage spawner = PlaceSpawner(new Vector3(4f, 1f, 0f), new[] { CharacterNames.RedHairRat });
            spawner.transform.localScale = new Vector3(-1f, 1f, 1f);
            MonsterSpawnerGroup group = spawner.GetComponentInParent<MonsterSpawnerGroup>();

            group.Spawn(0.5f);
            Step(25);
            Assert.Null(Object.FindObjectOfType<XVisualEffect>());
            // After the delay the spawn point shows; the monster comes at 70 % of its duration (1 s).
            Step(10);
            Assert.NotNull(Object.FindObjectOfType<XVisualEffect>());
            Assert.Null(spawner.SpawnedCharacter);
            Step(45);
            Character monster = spawner.SpawnedCharacter;
            Assert.NotNull(monster);
            Step(30);

            Assert.Equal(4f, monster.position.x, 2);
            Assert.InRange(monster.position.y, 0f, 0.2f);
            Assert.True(monster.collisionController.IsGrounded);
            Assert.False(monster.FacingRight);
            Assert.Equal(new[] { monster.SID }, spawned);
            Assert.Same(monster, CharacterManager.Instance.Find(monster.SID));
            Assert.Equal(30, monster.MyVital.health.Max);
            Assert.Equal(30, monster.MyVital.health.Current);

            monster.MyVital.Suicide(player);
            Assert.True(spawner.CheckCompleted());
            Assert.True(group.CheckAllSpawnedCharacterDied());
        }

        [Fact]
        public void DeadMonsterDespawnsToItsPoolAndComesBackResetOnTheNextSpawn()
        {
            PlayerCharacter player = StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(3f, 1f, 0f));
            monster.buffSystem.Insert(BuffNames.EliteMoveSpeed);
            SID firstSID = monster.SID;

            monster.MyVital.Suicide(player);
            Assert.True(monster.IsDied);
            EnterState(monster.characterAnimator, "Dead");
            Step(2);
            Assert.False(monster.gameObject.activeSelf);
            Assert.True(monster.IsDespawned);
            Assert.Null(CharacterManager.Instance.Find(firstSID));
            Assert.DoesNotContain(monster.MyVital, VitalManager.Instance.m_vitals);

            MonsterCharacter again = SpawnMonster(CharacterNames.RedHairRat, new Vector3(5f, 1f, 0f));
            Assert.Same(monster, again);
            Assert.True(again.IsSpawned);
            Assert.False(again.IsDied);
            Assert.Equal(again.MyVital.health.Max, again.MyVital.health.Current);
            Assert.False(again.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            Assert.Same(again, CharacterManager.Instance.Find(again.SID));
            Assert.Contains(again.MyVital, VitalManager.Instance.m_vitals);
        }
    }
}
