using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // J51: the boss room (XBossRoom) of the boss stage.
    public class BossRoomTests : WorldTest
    {
        // The boss's death turns the camera black and white and slows the game down, both for their real-time spans.
        [Fact]
        public void BossDeathTurnsTheCameraBlackAndWhiteAndSlowsTimeDown()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            Step(300);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            Camera blackAndWhite = XCameraManager.Instance.BlackNWhiteCamera;
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(1f, Time.timeScale);

            boss.MyVital.Suicide(Player);
            Step(2);
            Assert.True(blackAndWhite.enabled);
            Assert.Equal(0.2f, Time.timeScale, 3);

            Step(100);
            Assert.False(blackAndWhite.enabled);
            Assert.Equal(0.2f, Time.timeScale, 3);
            Step(30);
            Assert.Equal(1f, Time.timeScale);
        }

        // J30: the HUD's boss bar stays hidden until the boss's battle-ready clip ends, then shows its name and what is
        // left of its health, and fades out at its death.
        [Fact]
        public void BossBarShowsTheBossHealthFromItsBattleReadyToItsDeath()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            Step(300);
            BossCharacter boss = Object.FindObjectOfType<BossCharacter>();
            ObmeRix.UI.UIBossHealthBar bar = Object.FindObjectOfType<ObmeRix.UI.UIBossHealthBar>();
            CanvasGroup group = bar.GetComponentInChildren<CanvasGroup>();
            Assert.Equal(0f, group.alpha);
            boss.MyVital.health.SetCurrentValue(boss.MyVital.MaxHealth / 2);

            Animator animator = boss.characterAnimator.Animator;
            animator.Play("BattleReady");
            Step(1);
            boss.characterAnimator.OnAnimatorStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            Step(60);
            Assert.Equal(1f, group.alpha);
            Assert.Equal(0.5f, bar.ProgressBar.FillAmount, 2);
            Assert.Equal(StringGetter.GetSpeakerName(boss.Name.ToString()), bar.NameText.GetContent());

            // The death slows the game down for a while; the fade waits its delay on game time.
            boss.MyVital.Suicide(Player);
            Step(600);
            Assert.Equal(0f, group.alpha);
        }
    }
}
