/*
 * Shows the passive icon belonging to a given weapon, looked up through the weapon data. It hides
 * the image when the weapon is None, has no passive, or has no sprite. The enabled state therefore
 * always matches whether a sprite was just set.
 */
using UnityEngine;


namespace ObmeRix.UI
{
    public class UIWeaponPassiveIcon : IWeaponItem
    {
        public UCBaseImage Image;

        private const string kWeaponPassiveIconTextureNameFormat = "weapon_passive_icon_{0}";

        public override void Setup(WeaponNames weaponName)
        {
            if (weaponName == WeaponNames.None)
            {
                SetEnabled(false);
                return;
            }

            // Looks up the passive of the weapon passed in, not the equipped one. This lets the
            // icon show any weapon, such as a candidate in a list.
            var weaponPassiveName = GameApp.data.weapon.GetWeaponPassiveName(weaponName);
            if (weaponPassiveName == WeaponPassiveNames.None)
            {
                SetEnabled(false);
                return;
            }

            var sprite = GetSprite(weaponPassiveName);
            if (sprite == null)
            {
                SetEnabled(false);
                return;
            }
            SetSprite(sprite);
            // Enabling comes after the sprite is set, so a previously hidden image never appears
            // with a stale sprite.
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

        private Sprite GetSprite(WeaponPassiveNames weaponPassiveName)
        {
            // Built from the passive's lowercase name, in the same pattern as the enhance icons.
            return ResourcesManager.LoadSprite(string.Format(kWeaponPassiveIconTextureNameFormat, weaponPassiveName.ToLowerString()));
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
