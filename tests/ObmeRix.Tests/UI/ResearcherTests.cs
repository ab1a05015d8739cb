using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class ResearcherTests : UITest
    {
        // The researcher's dialog types its two lines one after the other (Return shows a line whole, Return
        // on a whole line goes on) and closes after the second, which completes his tutorial and sends him away; the blueprint's
        // dialog closes on Return, completing its own tutorial.
        [Fact]
        public void ResearcherTalksAndTheBluePrintIsPickedUp()
        {
            NPC researcher = Enter<NPC>("Prefabs/NPC/Researcher");
            Interact();
            DialogResearcher dialog = Assert.IsType<DialogResearcher>(Opened);
            // The dialog waits 15 frames before it takes keys; the first Return shows the first
            // line whole.
            Step(15);
            Press(KeyCode.Return);
            Assert.Equal("Researcher Description 1", dialog.TypingText.GetContent());
            // Return on the whole first line starts the second; 60 frames let it type out in full.
            Press(KeyCode.Return);
            Step(60);
            Assert.Equal("Researcher Description 2", dialog.TypingText.GetContent());
            Assert.Same(dialog, Opened);
            // Return on the whole second line closes the dialog, and only the second line does
            // that.
            Press(KeyCode.Return);
            Assert.Null(Opened);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.LookInsideResearcher));
            Assert.False(researcher.gameObject.activeSelf);

            Enter("Prefabs/NPC/BluePrint");
            Interact();
            Assert.IsType<DialogBluePrint>(Opened);
            Step(15);
            Press(KeyCode.Return);
            Assert.Null(Opened);
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.PickupBluePrint));
            // The input lock outlasts the dialog; 70 frames let it lift.
            Step(70);
            Assert.False(GameOption.IsLockCharacterInput);
        }
    }
}
