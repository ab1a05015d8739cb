using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class TalkTests : UITest
    {
        // An NPC not met yet (Django, once his affinity is bought) shows an exclamation mark; the talk key opens the
        // talk box, which types the NPC's line under his portrait; the key shows the whole line at once, then closes the
        // box, and the mark goes. (The tutorial and the input lock: World/NPCTests.)
        [Fact]
        public void TalkBoxTypesTheNPCsLinesAndTheFirstMeetingEnds()
        {
            // Django is present only once his affinity is bought, and he has not been met yet.
            GameApp.data.affinity.Add(NpcNames.Django, 1);
            Enter("Prefabs/NPC/Django");
            UIExclamation exclamation = Find<UIExclamation>();
            Assert.NotNull(exclamation);

            Talk();
            // Five frames in, the line is typed only part way.
            Step(5);
            UITalkBox box = UITalkBoxManager.Instance.Talkbox;
            Assert.True(box.IsOpened);
            Assert.Equal("Django", box.Portrait.NameText.GetContent());
            string typed = box.TypingText.GetContent();
            Assert.True(typed.Length > 0 && typed.Length < box.TypingText.FullText.Length);

            // With waits of 2 frames the line is still partly typed at the first Space, which
            // shows it whole; the second Space closes the box.
            Press(KeyCode.Space, 2);
            Assert.Equal("Nice to meet you.", box.TypingText.GetContent());
            Press(KeyCode.Space, 2);
            Assert.False(box.IsOpened);
            // On closing, the manager lets go of its box.
            Assert.Null(UITalkBoxManager.Instance.Talkbox);
            Assert.False(exclamation.gameObject.activeSelf);
        }
    }
}
