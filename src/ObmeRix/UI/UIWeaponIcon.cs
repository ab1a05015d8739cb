/*
 * Shows a weapon's icon sprite, loaded by a name built from the weapon. When the weapon is None or
 * the sprite is not found, the image is left as it was. Unlike the enhance and passive icons,
 * Setup never changes the enabled state.
 */
using UnityEngine;


namespace ObmeRix.UI
{
    public class UIWeaponIcon : IWeaponItem
    {
        public UCBaseImage Image;

        /// <summary>
        /// For example, a weapon whose lowercase name is "sword" loads
        /// "playerattack_icon_sword_weapon".
        /// </summary>
        private const string kWeaponIconTextureNameFormat = "playerattack_icon_{0}_weapon";

        public override void Setup(WeaponNames weaponName)
        {
            if (weaponName == WeaponNames.None)
            {
                // Returns without hiding, so a None weapon keeps any sprite shown earlier.
                return;
            }

            var sprite = GetSprite(weaponName);
            if (sprite != null)
            {
                SetSprite(sprite);
            }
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

        private Sprite GetSprite(WeaponNames weaponName)
        {
            return ResourcesManager.LoadSprite(string.Format(kWeaponIconTextureNameFormat, weaponName.ToLowerString()));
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
