/*
 * Shows the passive icon of the currently equipped weapon, refreshed on start and on each enable.
 * It hides the icon when the weapon has no passive.
 */
using UnityEngine;


namespace ObmeRix.UI
{
    public class UCWeaponPassiveIcon : UCBaseIcon
    {
        protected override void OnEnabled()
        {
            base.OnEnabled();
            Setup();
        }

        protected override void OnStart()
        {
            base.OnStart();
            Setup();
        }

        public void Setup()
        {
            // Skips the refresh when game data is not yet available. The OnStart call can then
            // fill the icon once it is.
            if (GameApp.data != null && Icon != null)
            {
                var currentWeaponPassiveName = GameApp.data.weapon.CurrentWeaponPassiveName;
                if (currentWeaponPassiveName != WeaponPassiveNames.None)
                {
                    Icon.SetActive(true);
                    SpriteEx.SetWeaponPassive(Icon.Image, currentWeaponPassiveName);
                }
                else
                {
                    Icon.SetActive(false);
                }
            }
        }
    }
}
