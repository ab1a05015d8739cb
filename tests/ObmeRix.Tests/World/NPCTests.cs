using ObmeRix;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // jobs-world §3 (hub, armory and story NPCs) and jobs-combat1 §L (NPCs and map objects).
    public class NPCTests : WorldTest
    {
        // J42: the talk key opens the NPC's talk box (its tutorial line while the tutorial is not done) and holds the
        // player; the confirm key closes it, which completes the NPC's tutorial (saved, TUTORIAL_COMPLETED) and, after the camera's closing cinematic, frees him.
        [Fact]
        public void TalkingToAnNPCCompletesItsTutorial()
        {
            Enter("Prefabs/NPC/Angela");
            var completed = Listen<TutorialNames>(GlobalEventType.TUTORIAL_COMPLETED);

            Talk();
            UITalkBox talkBox = UITalkBoxManager.Instance.Talkbox;
            Assert.True(talkBox.IsOpened);
            Assert.True(GameOption.IsLockCharacterInput);
            Press(KeyCode.Return);
            Assert.Equal("Nice to meet you.", talkBox.TypingText.FullText);
            Press(KeyCode.Return);

            Assert.False(talkBox.IsOpened);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.MeetAngela));
            Assert.Equal(new[] { TutorialNames.MeetAngela }, completed);
            Assert.True(GameOption.IsLockCharacterInput);
            Step(70);
            Assert.False(GameOption.IsLockCharacterInput);
        }

        // J31: once met, Angela heals a hurt player (more with affinity) and can heal again a second later; a player at
        // full health gets her completed talk instead.
        [Fact]
        public void AngelaHealsAHurtPlayer()
        {
            GameApp.data.tutorial.Add(TutorialNames.MeetAngela);
            GameApp.data.affinity.Add(NpcNames.Angela, 2);
            Enter("Prefabs/NPC/Angela");
            Vital vital = Player.MyVital;
            vital.health.SetCurrentValue(10);

            Interact();
            Assert.Equal(10 + 20 + 2 * 10, vital.CurrentHealth);
            Step(2);
            Interact();
            Assert.Equal(50, vital.CurrentHealth);

            Step(60);
            vital.health.SetCurrentValue(vital.MaxHealth);
            Interact();
            Assert.True(UITalkBoxManager.Instance.Talkbox.IsOpened);
        }
    }
}
