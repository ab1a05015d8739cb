using System.Linq;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class EnhanceCoreTests : UITest
    {
        // EO's showcase: with EO's affinity, EO in the bar unlocks the showcase of a weapon core type she picks;
        // operating it opens the enhance dialog, free, with that type's three weapon cores; Right and Return take the
        // second at level 1, the dialog closes by itself and every showcase is done.
        [Fact]
        public void EOShowcaseGivesAWeaponCoreOfItsTypeFree()
        {
            // Affinity level 1 unlocks exactly one of EO's showcases.
            GameApp.data.affinity.Add(NpcNames.EO, 1);
            EO eo = Enter<EO>("Prefabs/NPC/EO");
            EOCoreShowcase showcase = Assert.Single(eo.CoreShowcases, s => !s.IsLocked);
            CoreTypes coreType = showcase.CoreType;
            MovePlayerTo(showcase);
            Interact();
            DialogEnhanceCore dialog = Assert.IsType<DialogEnhanceCore>(Opened);
            Step(15);
            Assert.Equal(CoreEx.PickWeaponCoreCandidateNames(coreType), dialog.CoreNames);
            // The price group is hidden because this dialog is free.
            Assert.False(dialog.Cards[1].PriceGroup.activeSelf);

            Press(KeyCode.RightArrow);
            Press(KeyCode.Return, 1);
            XCore core = Assert.Single(GameApp.data.core.Cores);
            Assert.Equal(dialog.CoreNames[1], core.Name);
            Assert.Equal(1, core.Level);
            Step(40);
            Assert.Null(Opened);
            // Every showcase counts as operated, not only the one used.
            Assert.All(eo.CoreShowcases, s => Assert.True(s.IsOperated));
            Assert.Equal(CoreTypes.None, showcase.CoreType);
        }

        // EO outside: EO, the outside-NPC manager's NPC for the run, offers the owned weapon core and enhanced
        // cores, the first that enhances it; its price is refused while the coins are short, then paid, and the
        // enhanced core takes the weapon core's place at its grade and level; the dialog stays open until Escape.
        [Fact]
        public void EOOutsideEnhancesTheWeaponCoreForItsPrice()
        {
            // The manager spawns the NPC whose number this pref holds.
            GamePrefs.SetInt("OutsideNPC", (int)NpcNames.EO);
            GameApp.data.core.Add(CoreNames.ElectricWeapon_A, GradeNames.Rare, 2);
            // 9 coins, one short of the price of 10.
            Coins = 9;
            Enter("Prefabs/NPC/NPCOutsideManager");
            Interact();
            DialogEnhanceCore dialog = Assert.IsType<DialogEnhanceCore>(Opened);
            Step(15);
            Assert.Equal(new[] { CoreNames.ElectricWeapon_A, CoreNames.ElectricWeapon_Enhanced_A2 }, dialog.CoreNames.Take(2));

            Press(KeyCode.RightArrow);
            Assert.Equal("10", dialog.Cards[1].CurrencyPrice.Text.GetContent());
            Press(KeyCode.Return);
            Assert.True(GameApp.data.core.ContainsKey(CoreNames.ElectricWeapon_A));
            Assert.Equal(9, Coins);
            // 15 coins pay the 10 and leave 5.
            Coins = 15;
            Press(KeyCode.Return);
            Assert.False(GameApp.data.core.ContainsKey(CoreNames.ElectricWeapon_A));
            XCore core = GameApp.data.core.Find(CoreNames.ElectricWeapon_Enhanced_A2);
            // The enhanced core keeps the replaced core's Rare grade and level 2.
            Assert.Equal((int)GradeNames.Rare, core.Grade);
            Assert.Equal(2, core.Level);
            Assert.Equal(5, Coins);
            Assert.Same(dialog, Opened);
            Press(KeyCode.Escape);
            Assert.Null(Opened);
        }
    }
}
