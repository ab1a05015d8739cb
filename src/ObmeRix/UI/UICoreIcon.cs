/*
 * Shows a core icon sprite chosen by weapon and core name. The one-argument Setup uses the current
 * weapon name from game data. The image is taken from this object or, if it has none, from its
 * children.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UICoreIcon : ICoreItem
    {
        public UCBaseImage Image;

        public override void AutoGetComponents()
        {
            this.Image = GetComponent<UCBaseImage>();
            if (this.Image == null)
            {
                this.Image = GetComponentInChildren<UCBaseImage>();
            }
        }

        public override void Setup(CoreNames coreName)
        {
            Setup(GameApp.data.weapon.CurrentWeaponName, coreName);
        }

        public override void Setup(WeaponNames weaponName, CoreNames coreName)
        {
            // None returns early, and so does a sprite that fails to load. In both cases the
            // sprite shown before stays in place.
            if (coreName == CoreNames.None)
            {
                return;
            }

            Sprite sprite = SpriteEx.GetCoreIcon(weaponName, coreName);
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

        public void SetSprite(Sprite sprite)
        {
            if (this.Image != null)
            {
                this.Image.SetSprite(sprite);
            }
        }
    }
}
