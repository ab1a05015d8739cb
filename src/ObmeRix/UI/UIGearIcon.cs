/*
 * Shows a gear's icon sprite, loaded by a name built from the gear name. None hides the image
 * instead of loading anything. Selection does not change the icon.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIGearIcon : IGearItem
    {
        public UCBaseImage Image;
        public bool UseNativeSize;


        /// <summary>
        /// The gear enum name in lower case takes the place of {0}.
        /// </summary>
        private const string kGearIconTextureNameFormat = "gear_icon_{0}";

        private GearNames gearName;

        //======================================================================

        public override void AutoGetComponents()
        {
            Image = GetComponent<UCBaseImage>();
        }

        public override void AutoNaming()
        {
        }

        //======================================================================
        public override void Setup(GearNames gearName, bool selected = false)
        {
            if (gearName == GearNames.None)
            {
                // The image is hidden and the stored gear name is not changed.
                SetEnabled(false);
                return;
            }

            SetEnabled(true);

            this.gearName = gearName;
            string textureName = string.Format(kGearIconTextureNameFormat, gearName.ToString().ToLower());
            Sprite sprite = ResourcesManager.LoadSprite(textureName);
            // If no sprite is found, the image stays enabled with its previous sprite.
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

        //======================================================================
        public void SetEnabled(bool enabled)
        {
            if (Image != null)
            {
                Image.SetEnabled(enabled);
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (Image != null)
            {
                Image.SetSprite(sprite);

                // Only when UseNativeSize is set is the image resized to the sprite's own size.
                if (UseNativeSize)
                {
                    Image.SetNativeSize();
                }
            }
        }
    }
}
