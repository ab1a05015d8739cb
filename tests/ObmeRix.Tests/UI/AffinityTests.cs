using System.Linq;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class AffinityTests : UITest
    {
        static int Cubes
        {
            get { return GameApp.data.currency.Get(CurrencyNames.Cube); }
            set { GameApp.data.currency.Set(CurrencyNames.Cube, value); }
        }

        // In the bar, Armstrong's affinity dialog buys an affinity level by holding the confirm key: the card's bar
        // fills over a second, then the level is paid in cubes (a character's card unlocks the character); a level the
        // cubes can't pay fills the bar and is refused.
        [Fact]
        public void HoldingConfirmBuysAnAffinityLevel()
        {
            GameApp.data.tutorial.Add(TutorialNames.EnterChapter1);
            // 8 cubes: Darcy's level costs 5, leaving 3, which the test expects to be short of
            // Jenny's level.
            Cubes = 8;
            Enter("Prefabs/NPC/ArmstrongInBar");
            Interact();
            DialogAffinity dialog = Assert.IsType<DialogAffinity>(Opened);
            Step(15);
            UCAffinityCard darcy = dialog.Cards[0];
            Assert.Equal(NpcNames.Darcy, darcy.NPCName);
            Assert.Equal("5", darcy.CardCurrency.Text.GetContent());

            Input.SetKey(KeyCode.Return, true);
            // Partway through the hold the bar is about half full and the level isn't bought yet;
            // payment waits for the full fill.
            Step(30);
            Assert.InRange(darcy.UpgradeProgressBar.FillAmount, 0.3f, 0.7f);
            Assert.Equal(0, GameApp.data.affinity.FindAffinity(NpcNames.Darcy));
            Step(35);
            Input.SetKey(KeyCode.Return, false);
            Step(15);
            Assert.Equal(1, GameApp.data.affinity.FindAffinity(NpcNames.Darcy));
            Assert.Equal(3, Cubes);
            Assert.True(GameApp.data.character.ConatainsCharacter(CharacterNames.Darcy));
            // Once bought, Darcy's card no longer shows a price.
            Assert.False(darcy.CardCurrency.ActiveSelf);

            Press(KeyCode.DownArrow);
            Input.SetKey(KeyCode.Return, true);
            // 70 frames hold well past the full fill; a level the cubes can't pay is refused and
            // its bar drops back to 0.
            Step(70);
            Input.SetKey(KeyCode.Return, false);
            Step(15);
            Assert.Equal(0, GameApp.data.affinity.FindAffinity(NpcNames.Jenny));
            Assert.Equal(3, Cubes);
            Assert.Equal(0f, dialog.Cards[1].UpgradeProgressBar.FillAmount);
        }

        // Each card's description says what its affinity gives and its value line how a point adds to it: neither repeats
        // the NPC's name, and no two NPCs' descriptions are the same.
        [Fact]
        public void EachAffinityCardSaysWhatItGives()
        {
            GameApp.data.tutorial.Add(TutorialNames.EnterChapter1);
            Enter("Prefabs/NPC/ArmstrongInBar");
            Interact();
            DialogAffinity dialog = Assert.IsType<DialogAffinity>(Opened);
            Step(15);

            foreach (UCAffinityCard card in dialog.Cards)
            {
                string name = card.Portrait.NameText.GetContent();
                Assert.DoesNotContain(card.DescText.GetContent(), new[] { name, "", null });
                Assert.DoesNotContain(card.ValueText.GetContent(), new[] { name, "", null });
            }
            // Thirteen cards, each with a different description.
            Assert.Equal(13, dialog.Cards.Select(card => card.DescText.GetContent()).Distinct().Count());
            // Rio's card states the discount a point that his prefab sets.
            UCAffinityCard rio = dialog.Cards.Single(card => card.NPCName == NpcNames.Rio);
            // The value line begins with the prefab's DiscountPrice followed by a space, so
            // changing the prefab's value changes the text.
            Assert.StartsWith(Resources.Load<GameObject>("Prefabs/NPC/Rio").GetComponent<Rio>().DiscountPrice + " ", rio.ValueText.GetContent());
        }
    }
}
