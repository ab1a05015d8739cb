/*
 * Shows one enhance icon, chosen by position, from the game's list of first enhances. It hides
 * itself whenever there is nothing to show. Only a WeaponNames.None value is checked against the
 * weapon name. The enhance list itself does not depend on which weapon is passed.
 */
using System;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIWeaponEnhanceIcon : IWeaponItem
    {
        public UCBaseImage Image;
        /// <summary>
        /// Position in the GetFirstEnhances array that this icon displays. Slots past the array's
        /// end are hidden.
        /// </summary>
        public int Index;

        /// <summary>
        /// Same name pattern as the passive icons, so enhance and passive sprites share one naming
        /// scheme.
        /// </summary>
        private const string kWeaponEnhanceIconTextureNameFormat = "weapon_passive_icon_{0}";

        public override void Setup(WeaponNames weaponName)
        {
            if (weaponName == WeaponNames.None)
            {
                SetEnabled(false);
                return;
            }

            // For example, with 2 first enhances, icons with Index 0 and 1 are shown and Index 2
            // is hidden.
            var firstEnhances = GameApp.data.enhance.GetFirstEnhances();
            if (firstEnhances.Length <= Index)
            {
                SetEnabled(false);
                return;
            }

            var sprite = GetSprite(firstEnhances[Index]);
            if (sprite == null)
            {
                SetEnabled(false);
                return;
            }
            // The sprite is set before the image is enabled, so the new sprite is in place when it
            // appears.
            SetSprite(sprite);
            SetEnabled(true);
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        public void SetEnabled(bool enabled)
        {
            if (Image != null)
            {
                Image.SetEnabled(enabled);
            }
        }

        private Sprite GetSprite(EnhanceNames enhanceName)
        {
            return ResourcesManager.LoadSprite(string.Format(kWeaponEnhanceIconTextureNameFormat, enhanceName.ToLowerString()));
        }

        public void SetSprite(Sprite sprite)
        {
            if (Image != null)
            {
                Image.SetSprite(sprite);
            }
        }
    }
}
