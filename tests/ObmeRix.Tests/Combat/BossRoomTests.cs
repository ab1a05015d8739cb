using System.Collections.Generic;
using System.Linq;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The boss room (XBossRoom) of the boss stage.
    public class BossRoomTests : WorldTest
    {
        // The boss's death turns the camera black and white and slows the game down, both for their real-time spans.
        [Fact]
        public void BossDeathTurnsTheCameraBlackAndWhiteAndSlowsTimeDown()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            // The steps give the boss stage time to load and spawn the boss.
            Step(300);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            Camera blackAndWhite = XCameraManager.Instance.BlackNWhiteCamera;
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(1f, Time.timeScale);

            boss.MyVital.Suicide(Player);
            Step(2);
            Assert.True(blackAndWhite.enabled);
            // Time scale compared to 3 decimals.
            Assert.Equal(0.2f, Time.timeScale, 3);

            // After 102 steps the black and white has ended while the game is still slowed: the
            // two spans differ.
            Step(100);
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(0.2f, Time.timeScale, 3);
            // After 132 steps the slow-down is over as well.
            Step(30);
            Assert.Equal(1f, Time.timeScale);
        }

        // The HUD's boss bar stays hidden until the boss's battle-ready clip ends, then shows its name and what is
        // left of its health, and fades out at its death.
        [Fact]
        public void BossBarShowsTheBossHealthFromItsBattleReadyToItsDeath()
        {
            BossCharacter boss = EnterBossStage();
            ObmeRix.UI.UIBossHealthBar bar = Object.FindObjectOfType<ObmeRix.UI.UIBossHealthBar>();
            CanvasGroup group = bar.GetComponentInChildren<CanvasGroup>();
            // Waits for the BattleReady clip to start; 30 steps into it the bar must still be
            // hidden.
            StepWhile(600, () => !IsPlaying(boss, "BattleReady"));
            Step(30);
            Assert.Equal(0f, group.alpha);
            // Half the maximum health, so the bar's fill should read 0.5.
            boss.MyVital.health.SetCurrentValue(boss.MyVital.MaxHealth / 2);

            // The bar shows only once BattleReady has ended; the 60 steps let its fade-in reach
            // full alpha.
            StepWhile(120, () => IsPlaying(boss, "BattleReady"));
            Step(60);
            Assert.Equal(1f, group.alpha);
            Assert.Equal(0.5f, bar.ProgressBar.FillAmount, 2);
            Assert.Equal(StringGetter.GetSpeakerName(boss.Name.ToString()), bar.NameText.GetContent());

            // The death slows the game down for a while; the fade waits its delay on game time.
            boss.MyVital.Suicide(Player);
            // 600 steps, because the fade's delay runs on game time while the death has slowed the
            // game to 0.2.
            Step(600);
            Assert.Equal(0f, group.alpha);
        }

        // Flash: a Flash step in the boss's pattern (given here with the flash's points and timing, as the level
        // designer sets them) plays the Flash clip, whose event moves the boss after the flash's delay to a point of its
        // group (shuffled: the point's scale gives the facing); leaving the state starts the cooldown.
        [Fact]
        public void FlashClipMovesTheBossToAPointOfItsGroupAfterTheDelayThenCoolsDown()
        {
            BossCharacter boss = EnterBossStage();
            PositionGroup points = new GameObject("FlashPoints").AddComponent<PositionGroup>();
            Transform point = new GameObject("Point").transform;
            point.SetParent(points.transform);
            point.position = new Vector3(-6f, 0f, 0f);
            // The point's negative x scale is what makes the boss face left after the flash.
            point.localScale = new Vector3(-1f, 1f, 1f);
            // With one point, the shuffle still has to pick this one.
            points.Points = new[] { point };
            points.UseShuffle = true;
            MonsterFlashSystem flash = boss.monsterFlashSystem;
            flash.PositionGroups = new[] { points };
            // A 0.2 s delay: 6 steps into the clip the boss is still in place, 20 steps in it has
            // moved.
            flash.FlashInfos = new[] { new XFlashByPattern { DelayTime = 0.2f, CooldownTime = 3f } };
            flash.FlashOrder = new Order();
            boss.characterAnimator.UseFlashAnimation = true;
            // Flash comes first, so the pattern plays it when the boss acts.
            boss.patternSystem.Steps = new[] { PatternStepNames.Flash, PatternStepNames.ChaseGround, PatternStepNames.Face, PatternStepNames.AttackWithCheckArea };
            // The flash is not cooling down yet.
            Assert.True(flash.TryFlash());

            StepWhile(900, () => !IsPlaying(boss, "Flash"));
            float x = boss.position.x;
            Step(6);
            Assert.Equal(x, boss.position.x, 1);
            Step(14);
            Assert.Equal(-6f, boss.position.x, 2);
            Assert.False(boss.FacingRight);

            StepWhile(60, () => IsPlaying(boss, "Flash"));
            // The 3 s cooldown starts once the Flash state is left and blocks a new flash.
            Assert.False(flash.TryFlash());
            // After 185 more steps the 3 s cooldown has run out.
            Step(185);
            Assert.True(flash.TryFlash());
        }

        // Ratmotan comes to the player standing at the arena's start and hits him with his attack and, while that one
        // cools down, with his dash attack (his attack clip's second order).
        [Fact]
        public void BossHitsThePlayerWithHisAttackAndHisDashAttack()
        {
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_DAMAGED);
            EnterBossStage();

            // Up to 1800 steps for the dash attack to land; the plain attack must have hit before
            // it.
            StepWhile(1800, () => !hits.Any(hit => hit.HitmarkName == HitmarkNames.RatmotanDashAttack));
            Assert.Contains(hits, hit => hit.HitmarkName == HitmarkNames.RatmotanAttack);
            Assert.Contains(hits, hit => hit.HitmarkName == HitmarkNames.RatmotanDashAttack);
            Assert.True(Player.MyVital.CurrentHealth < Player.MyVital.MaxHealth);
        }

        private static BossCharacter EnterBossStage()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            // The boss may take a few steps to appear after the stage command.
            StepWhile(20, () => Object.FindObjectOfType<BossCharacter>() == null);
            return Object.FindObjectOfType<BossCharacter>();
        }
    }
}
