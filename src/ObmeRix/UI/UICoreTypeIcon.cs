/*
 * Shows an icon for a core type, loading the sprite by a resource name built from the lowercased
 * type. It hides the image when the type is None or no sprite is found.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UICoreTypeIcon : ICoreItem
    {
        public UCBaseImage Image;
        /// <summary>
        /// The placeholder is filled with coreType.ToLowerString() in GetSprite.
        /// </summary>
        public const string kCoreTypeIconTextureNameFormat = "buff_lsymbol_{0}";

        public override void Setup(CoreTypes coreType)
        {
            if (coreType == CoreTypes.None)
            {
                // None hides the image instead of leaving the old sprite on screen.
                SetEnabled(false);
                return;
            }

            Sprite sprite = GetSprite(coreType);
            // A failed load also disables the image, so a missing asset shows nothing rather than
            // a stale sprite.
            if (sprite != null)
            {
                SetEnabled(true);
                SetSprite(sprite);
            }
            else
            {
                SetEnabled(false);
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
            if (this.Image != null)
            {
                this.Image.SetEnabled(enabled);
            }
        }

        private Sprite GetSprite(CoreTypes coreType)
        {
            return ResourcesManager.LoadSprite(string.Format(kCoreTypeIconTextureNameFormat, coreType.ToLowerString()));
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
