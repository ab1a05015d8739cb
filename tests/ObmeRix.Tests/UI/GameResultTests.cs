using ObmeRix.UI;
using Xunit;

namespace ObmeRix.Tests
{
    public class GameResultTests : UITest
    {
        /// <summary>
        /// Null when the slot's image is off, so an empty slot compares equal to null.
        /// </summary>
        static string SpriteName(IWeaponItem item)
        {
            // A weapon item is one of the three icon types; any other type fails the last cast.
            UCBaseImage image = item is UIWeaponIcon icon ? icon.Image : item is UIWeaponEnhanceIcon enhance ? enhance.Image : ((UIWeaponPassiveIcon)item).Image;
            return image.Image.enabled ? image.Image.sprite.name : null;
        }

        // At the run's end (COMMAND_GO_TO_RESULT_SCENE in GameMain) the result dialog shows the run's weapon, its
        // first enhance and its passive (an enhance slot it lacks stays off), and the core of each attack slot in its
        // grade's frame (an empty slot keeps its blank icon in the normal frame).
        [Fact]
        public void ResultDialogShowsTheRunsWeaponAndCores()
        {
            Enter();
            GameApp.data.weapon.AddWeapon(WeaponNames.Chainsaw);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Chainsaw);
            GameApp.data.weapon.SetWeaponPassive(WeaponNames.Chainsaw, WeaponPassiveNames.CriticalChain);
            GameApp.data.enhance.Add((int)EnhanceNames.ChainGrinder);
            GameApp.data.core.Add(CoreNames.ShockGrenade, GradeNames.Rare, 1);

            GlobalEvent.Send(GlobalEventType.COMMAND_GO_TO_RESULT_SCENE);
            DialogGameResult dialog = Assert.IsType<DialogGameResult>(Opened);
            // The order is the weapon, three enhance slots (only the first filled) and the
            // passive.
            Assert.Equal(new[] { "playerattack_icon_chainsaw_weapon", "weapon_passive_icon_chaingrinder", null, null, "weapon_passive_icon_criticalchain" },
                System.Array.ConvertAll(dialog.WeaponItems, SpriteName));
            UICoreAttackIconGroup cores = dialog.CoreAttackIconGroup;
            // Slot 1 holds the rare core; slot 2 is empty.
            Assert.Equal("playerattack_icon_chainsaw_skill_electric", ((UICoreIcon)cores.CoreItems[1]).Image.Image.sprite.name);
            Assert.Equal("grade_icon_frame_rare", ((UIGradeFrame)cores.GradeItems[1]).Images[0].Image.sprite.name);
            Assert.Null(((UICoreIcon)cores.CoreItems[2]).Image.Image.sprite);
            Assert.Equal("grade_icon_frame_normal", ((UIGradeFrame)cores.GradeItems[2]).Images[0].Image.sprite.name);
        }
    }
}
