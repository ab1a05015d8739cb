using System.Collections.Generic;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // Monsters in the stage (jobs-combat2 G, I): spawned by a stage spawner, their life cycle, and the movement
    // patterns their behaviour tree orders.
    public class MonsterTests : Combat2bTest
    {
        // The group starts its spawner; after the delay and the spawn point's effect the monster is spawned on
        // the floor, facing the spawner's way, registered and at its data's health; its death completes the spawner.
        [Fact]
        public void StageSpawnerSpawnsItsMonsterAfterTheSpawnEffectAndCompletesWhenItDies()
        {
            PlayerCharacter player = StartStage();
            List<SID> spawned = Listen<SID>(GlobalEventType.MONSTER_CHARACTER_SPAWNED);
            CharacterSpawnerInStage spawner = PlaceSpawner(new Vector3(4f, 1f, 0f), new[] { CharacterNames.RedHairRat });
            // The negative x scale turns the spawner to face left, the way the monster must face
            // once spawned.
            spawner.transform.localScale = new Vector3(-1f, 1f, 1f);
            MonsterSpawnerGroup group = spawner.GetComponentInParent<MonsterSpawnerGroup>();

            group.Spawn(0.5f);
            // 25 steps are still inside the group's 0.5 delay: no spawn effect yet.
            Step(25);
            Assert.Null(Object.FindObjectOfType<XVisualEffect>());
            // After the delay the spawn point shows; the monster comes at 70 % of its duration (1 s).
            Step(10);
            Assert.NotNull(Object.FindObjectOfType<XVisualEffect>());
            Assert.Null(spawner.SpawnedCharacter);
            // 45 more steps pass 70 % of the effect's 1 s, so the monster exists.
            Step(45);
            Character monster = spawner.SpawnedCharacter;
            Assert.NotNull(monster);
            // These steps let it fall from the spawner's height of 1 to the floor.
            Step(30);

            Assert.Equal(4f, monster.position.x, 2);
            Assert.InRange(monster.position.y, 0f, 0.2f);
            Assert.True(monster.collisionController.IsGrounded);
            Assert.False(monster.FacingRight);
            Assert.Equal(new[] { monster.SID }, spawned);
            Assert.Same(monster, CharacterManager.Instance.Find(monster.SID));
            // A RedHairRat's data gives it 30 health, and it starts full.
            Assert.Equal(30, monster.MyVital.health.Max);
            Assert.Equal(30, monster.MyVital.health.Current);

            // Killed outright with the player as its killer.
            monster.MyVital.Suicide(player);
            Assert.True(spawner.CheckCompleted());
            Assert.True(group.CheckAllSpawnedCharacterDied());
        }

        // The Dead state despawns the monster into its pool (out of the registries); the next spawn of that
        // monster reuses it, reset.
        [Fact]
        public void DeadMonsterDespawnsToItsPoolAndComesBackResetOnTheNextSpawn()
        {
            PlayerCharacter player = StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(3f, 1f, 0f));
            // A buff given before death, to show that the respawn clears it.
            monster.buffSystem.Insert(BuffNames.EliteMoveSpeed);
            SID firstSID = monster.SID;

            monster.MyVital.Suicide(player);
            Assert.True(monster.IsDied);
            // Its Suicide clip ends in Dead.
            StepWhile(120, () => monster.gameObject.activeSelf);
            Assert.False(monster.gameObject.activeSelf);
            Assert.True(monster.IsDespawned);
            Assert.Null(CharacterManager.Instance.Find(firstSID));
            Assert.DoesNotContain(monster.MyVital, VitalManager.Instance.m_vitals);

            MonsterCharacter again = SpawnMonster(CharacterNames.RedHairRat, new Vector3(5f, 1f, 0f));
            // The same instance, taken back out of the pool.
            Assert.Same(monster, again);
            Assert.True(again.IsSpawned);
            Assert.False(again.IsDied);
            // Its health is full again although it died at 0.
            Assert.Equal(again.MyVital.health.Max, again.MyVital.health.Current);
            Assert.False(again.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            // It is registered again under the SID it now has.
            Assert.Same(again, CharacterManager.Instance.Find(again.SID));
            Assert.Contains(again.MyVital, VitalManager.Instance.m_vitals);
        }

        // Its behaviour tree (the graphs are not in the repo) patrols when the cooldown allows: picks a target on the
        // floor it stands on, then walks there each frame; on arrival the patrol cools down again.
        [Fact]
        public void MonsterPatrolsToAPointOfItsFloorAndCoolsDownOnArrival()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, new Vector3(8.5f, 1f, 0f));
            MonsterPatrolSystem patrol = monster.monsterPatrolSystem;
            // Patrol is on cooldown right after the spawn.
            Assert.False(patrol.TryPatrol());
            Step(300);
            Assert.True(patrol.TryPatrol());

            patrol.SetPatrolPositionInGround();
            Vector3 target = patrol.TargetPosition;
            // The point stays on the floor's span, -10 to 10, and 1 to 3 units from the monster.
            Assert.InRange(target.x, -10f, 10f);
            Assert.InRange(Mathf.Abs(target.x - monster.position.x), 1f, 3f);

            // The patrol is driven one step at a time until TryPatrol fails at arrival, for at
            // most 180 steps.
            for (int i = 0; i < 180 && patrol.TryPatrol(); i++)
            {
                patrol.DoPatrol();
                Step(1);
            }
            Assert.False(patrol.TryPatrol());
            Assert.InRange(Mathf.Abs(target.x - monster.position.x), 0f, 1f);
            // On arrival the target point is cleared.
            Assert.False(patrol.IsVaildTargetPosition());

            // A flying patrol point never goes above the map's top (DEFAULT_POSITION_MAX_Y).
            monster.position = new Vector3(0f, 21f, 0f);
            patrol.SetPatrolPositionInAir();
            // Clamped to 20, at most 0.5 below it.
            Assert.InRange(patrol.TargetPosition.y, 19.5f, 20f);
        }
    }
}
