using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ObmeRix.Tests
{
    public class VitalTests : Combat2Test
    {
        [Fact]
        public void FallingOutOfTheWorldKillsThePlayerWhoIsDespawnedWhenTheDeadStateStarts()
        {
            StartStage();
            Listen(GlobalEventType.PLAYER_CHARACTER_DIED, GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            // One unit under the physics floor is enough for the fall to kill.
            Player.position = new Vector3(0f, GameDefine.DEFAULT_PHYSICS_MIN_POSITION_Y - 1f, 0f);
            Step(2);

            Assert.Equal(0, Player.MyVital.CurrentHealth);
            Assert.True(Player.IsDied);
            // Only the death so far: the despawn waits for the Dead state.
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_DIED }, Events);
            Assert.True(Player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Suicide));
            // The collider is off and the layer reset, so a dead player takes no more hits.
            Assert.False(Player.MyVital.vitalCollider.boxCollider2D.enabled);
            Assert.Equal(0, Player.MyVital.gameObject.layer);

            // The suicide clip ends in the Dead state, which despawns the character (the game then goes on: RouteTests).
            StepWhile(600, () => Events.Count < 2);
            Assert.Equal(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, Events[1]);
        }
    
        /// <summary>
        /// An Add modifier adds the value to the stat.
        /// </summary>
        static void AddStat(Character character, StatNames stat, float value)
        {
            character.statSystem.Add(stat, new StatModifier(value, StatModType.Add));
        }

        [Fact]
        public void BarrierTakesTheHitsFirstRegeneratesAfterAWaitAndBreaksIntoHealth()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            // Each list gets the damage of every event of its kind.
            List<XDamage> damaged = new List<XDamage>(), breaked = new List<XDamage>();
            Listen(GlobalEventType.PLAYER_CHARACTER_BARRIER_DAMAGED, damaged);
            Listen(GlobalEventType.PLAYER_CHARACTER_BARRIER_BREAKED, breaked);
            Barrier barrier = Player.MyVital.barrier;

            // The regeneration stat first: the stats added after it must not change its rate.
            AddStat(Player, StatNames.BarrierRegeneration, 0.125f);
            AddStat(Player, StatNames.FixedBarrier, 8);
            AddStat(Player, StatNames.BarrierRechargeByMaxHeatlh, 0.08f);
            AddStat(Player, StatNames.BarrierActivate, 5);
            Assert.Equal(8, barrier.Current);
            Assert.True(barrier.IsActiveBarrier);

            MonsterAttack(monster);
            // The monster's hit of 5 comes off the barrier, 8 − 5 = 3, and the health stays at
            // 100.
            Assert.Equal(3, barrier.Current);
            Assert.Equal(100, Player.MyVital.CurrentHealth);
            Assert.Single(damaged);

            // With the monster gone, 3 s after the hit the barrier recharges an eighth of its max (1) every 0.25 s.
            monster.MyVital.Suicide(Player);
            // 175 frames end before the 3 s wait; the 8 after it pass it. The max is 8, so each
            // tick adds 8 × 0.125 = 1.
            Step(175);
            Assert.Equal(3, barrier.Current);
            Step(8);
            Assert.Equal(4, barrier.Current);
            // Four more ticks of 1 bring it from 4 back to its max of 8.
            Step(60);
            Assert.Equal(8, barrier.Current);

            // Another monster's hits break it; the rest of the breaking hit falls on the health.
            monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            // Bounded wait; if the barrier never breaks, the assert below fails.
            StepWhile(300, () => breaked.Count == 0);
            Assert.Single(breaked);
            Assert.Equal(0, barrier.Current);
            Assert.False(barrier.IsActiveBarrier);
            // The breaking hit of 5 finds 3 barrier left over from the earlier hit, so the other 2
            // go to the health: 100 − 2 = 98.
            Assert.Equal(98, Player.MyVital.CurrentHealth);
        }
    
        // A lethal hit on a monster with the Revive buff is cancelled: the buff goes, it is cleansed, made
        // invulnerable and plays its revive. With DeathDefiance it is left at 1 HP and UndyingRage makes it immune for a while.
        [Fact]
        public void ReviveAndDeathDefianceCancelALethalHit()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Step(70);
            monster.buffSystem.Insert(BuffNames.Revive);
            // With health at 5, one player hit is lethal.
            monster.MyVital.health.SetCurrentValue(5);

            PlayerAttack();
            // Health stays at 5: the lethal hit is cancelled, not reduced.
            Assert.Equal(5, monster.MyVital.CurrentHealth);
            Assert.False(monster.IsDied);
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.Revive));
            Assert.True(monster.buffSystem.ContainsKey(BuffNames.ReviveInvulnerability));
            Assert.True(monster.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Revive));

            // By the time of the next hit the invulnerability is over, so that hit lands and the
            // defiance leaves 1 HP.
            Step(150);
            monster.buffSystem.Insert(BuffNames.DeathDefiance);
            PlayerAttack();
            Assert.Equal(1, monster.MyVital.CurrentHealth);
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.DeathDefiance));
            Assert.True(monster.buffSystem.ContainsKey(BuffNames.UndyingRage));
            // Hit during UndyingRage: health stays at 1.
            PlayerAttack();
            Assert.Equal(1, monster.MyVital.CurrentHealth);
            Assert.False(monster.IsDied);
            // The rage lasts its time; then a hit kills (the defiance is used up).
            Step(200);
            PlayerAttack();
            Assert.True(monster.IsDied);
        }
    
        // A monster whose next clip (here a defence) is still asked for when the lethal hit lands dies all the same: its
        // Die clip ends in Dead, which despawns it (no other clip takes over from Die).
        [Fact]
        public void AMonsterKilledWithAClipPendingStillDiesAndDespawns()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Step(70);
            monster.MyVital.health.SetCurrentValue(1);
            // The defence is asked for again before every press, so a clip is always pending when
            // the lethal hit lands; 60 presses at most.
            for (int i = 0; i < 60 && !monster.IsDied; i++)
            {
                monster.characterAnimator.AnimationDefence();
                Press(KeyCode.X);
            }
            Assert.True(monster.IsDied);
            StepWhile(300, () => monster.gameObject.activeSelf);
            Assert.False(monster.gameObject.activeSelf);
        }

        // A monster behind the player hits him to 0 while X is down and his attack clip plays (his command keeps the key's
        // hold time once he is dead): his Die clip still ends in Dead, which despawns him, and GameMain reloads at the
        // stage the run's removal names.
        [Fact]
        public void APlayerKilledDuringHisAttackStillDespawnsAndTheGameGoesOn()
        {
            StartStage();
            PlayerCharacter player = Player;
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, -1f);
            Listen(GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            // At health 3 the monster's hit of 5 is lethal.
            player.MyVital.health.SetCurrentValue(3);

            // X goes down just before the monster's clip hits.
            StepWhile(300, () => !IsPlaying(monster, "Attack") || ClipTime(monster) < 0.4f);
            Input.SetKey(KeyCode.X, true);
            // Records whether the Attack clip played in the last frame before the lethal step.
            bool attacking = false;
            for (int i = 0; i < 60 && !player.IsDied; i++)
            {
                attacking = IsPlaying(player, "Attack");
                Step(1);
            }
            // Released so the key is not held in later steps.
            Input.SetKey(KeyCode.X, false);
            Assert.True(player.IsDied);
            Assert.True(attacking);

            StepWhile(600, () => Events.Count == 0);
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_DESPAWNED }, Events);
            // Waits for the reload to spawn a new player character.
            StepWhile(600, () => CharacterManager.playerCharacter == null || CharacterManager.playerCharacter == player);
            Assert.Equal(GameApp.GAME_MAIN_SCENE_NAME, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(StageNames.Tutorial_Prison, Object.FindObjectOfType<StageSystem>().StageName);
            // The new character starts at full health.
            Assert.Equal(100, CharacterManager.playerCharacter.MyVital.CurrentHealth);
        }

        // GameMain reloads with the stage; a component put in the stage before it starts, as its designer would.
        void MoveToStage(StageNames stage, System.Type placed = null)
        {
            // The stage is sent as its int.
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)stage);
            StageSystem stageSystem = null;
            // Up to 10 frames for GameMain's StageSystem to appear; a placed component needs it
            // found.
            for (int i = 0; i < 10 && stageSystem == null; i++)
            {
                Step(1);
                stageSystem = Object.FindObjectOfType<StageSystem>();
            }
            if (placed != null)
            {
                // This GameObject constructor adds the given component, and it is parented under
                // the stage before the stage starts.
                new GameObject(placed.Name, placed).transform.SetParent(stageSystem.transform);
            }
            // Frames for the stage to start and the player to spawn.
            Step(150);
            // The reload spawns a new player, so the field is read again.
            Player = (PlayerCharacter)CharacterManager.playerCharacter;
        }

        // The player's health and mana go on to the next stage; a stage with a PlayerHealthInitializer heals it.
        [Fact]
        public void VitalsCarryOverToTheNextStageUnlessItHealsThePlayer()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            MonsterAttack(monster);
            PlayerAttack();
            // The monster's hit of 5 leaves 95 health; the player's hit gives 5 mana.
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Equal(5, Player.MyVital.CurrentMana);

            MoveToStage(StageNames.Stage_01_01);
            Assert.Equal(StageNames.Stage_01_01, GameApp.data.stage.CurrentStageName);
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Equal(5, Player.MyVital.CurrentMana);

            // Listening starts after the first move, so only the heal from the initializer is
            // counted.
            Listen(GlobalEventType.PLAYER_CHARACTER_HEALED);
            MoveToStage(StageNames.Stage_01_02, typeof(PlayerHealthInitializer));
            Assert.Equal(100, Player.MyVital.CurrentHealth);
            Assert.Equal(5, Player.MyVital.CurrentMana);
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_HEALED }, Events);
        }
    }
}
