/*
 * Shows the attack or skill icon of the currently equipped weapon, chosen by Type. The icon is
 * refreshed from the shared weapon data on start and on every enable, so reopening a panel picks
 * up a weapon change. Lock and Unlock swap the icon with its lock layer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCWeaponIcon : UCBaseIcon
    {
        public enum Types
        {
            NormalAttack, 
            SkillAttack
        }

        /// <summary>
        /// Chooses which sprite Refresh loads for the current weapon: the weapon's normal attack or
        /// its skill.
        /// </summary>
        public Types Type;

        protected override void OnStart()
        {
            base.OnStart();
            Refresh();
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();
            Refresh();
        }

        public void Lock()
        {
            // With no LockIcon assigned, the call is ignored entirely, and Icon stays visible.
            if (LockIcon != null)
            {
                LockIcon.SetActive(true);
                if (Icon != null)
                {
                    Icon.SetActive(false);
                }
            }
        }

        public void Unlock()
        {
            if (LockIcon != null)
            {
                LockIcon.SetActive(false);
                if (Icon != null)
                {
                    Icon.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Reads GameApp.data.weapon with no null guard, so the data must be loaded before this
        /// icon starts or is enabled.
        /// </summary>
        private void Refresh()
        {
            switch (Type)
            {
                case Types.NormalAttack:
                    SetWeapon(GameApp.data.weapon.CurrentWeaponName);
                    break;

                case Types.SkillAttack:
                    SetSkill(GameApp.data.weapon.CurrentWeaponName);
                    break;
            }
        }

        /// <summary>
        /// Public so callers can show a weapon other than the current one. A later Refresh on
        /// enable sets it back to the current weapon.
        /// </summary>
        public void SetWeapon(WeaponNames weaponName)
        {
            if (Icon != null)
            {
                SpriteEx.SetWeapon(Icon.Image, weaponName);
            }
        }

        public void SetSkill(WeaponNames weaponName)
        {
            if (Icon != null)
            {
                SpriteEx.SetSkill(Icon.Image, weaponName);
            }
        }
    }
}
