/*
 * Draws one affinity heart as either empty or full, choosing between the player and NPC heart
 * textures by IsPlayer. Setup swaps the sprite. It plays a short punch-scale only when the heart
 * changes from empty to full, so redrawing an already full heart does not animate.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    [RequireComponent(typeof(UCBaseImage))]
    public class UIAffinityHeart : XBehaviour
    {
        public UCBaseImage Image;
        public bool IsPlayer;
        public bool IsFull;

        private const string ICON_AFFINITY_TEXTURE_NAME = "ui_affinity_heart";
        private const string ICON_AFFINITY_PLAYER_TEXTURE_NAME = "ui_affinity_heart_pink";

        protected override void OnInit()
        {
            base.OnInit();

            // Falls back to the required UCBaseImage on this object when no image is assigned.
            if (this.Image == null)
                this.Image = GetComponent<UCBaseImage>();
        }

        public void Setup(bool isFull)
        {
            var sprite = GetSprite(isFull);
            // If the sprite cannot be loaded, the current sprite is kept, but IsFull is still
            // updated below.
            if (sprite != null)
            {
                SetSprite(sprite);
            }

            // IsFull still holds the previous state here and is updated only after this check.
            if (isFull == true && IsFull != isFull)
            {
                PunchScaleShort1Rewind();
            }

            IsFull = isFull;
        }

        private Sprite GetSprite(bool isFull)
        {
            string texturePath;
            string spriteName;

            if (IsPlayer)
            {
                texturePath = PathManager.FindImagePath(ICON_AFFINITY_PLAYER_TEXTURE_NAME);
                if (isFull)
                {
                    // Sprite names are built as the texture name plus "_2" for a full heart and
                    // "_1" for an empty one.
                    spriteName = string.Format("{0}_{1}", ICON_AFFINITY_PLAYER_TEXTURE_NAME, 2);
                }
                else
                {
                    spriteName = string.Format("{0}_{1}", ICON_AFFINITY_PLAYER_TEXTURE_NAME, 1);
                }
            }
            else
            {
                texturePath = PathManager.FindImagePath(ICON_AFFINITY_TEXTURE_NAME);
                if (isFull)
                {
                    spriteName = string.Format("{0}_{1}", ICON_AFFINITY_TEXTURE_NAME, 2);
                }
                else
                {
                    spriteName = string.Format("{0}_{1}", ICON_AFFINITY_TEXTURE_NAME, 1);
                }
            }

            return ResourcesManager.LoadSpriteInTexture(texturePath, spriteName);
        }

        private void SetSprite(Sprite sprite)
        {
            if (this.Image != null)
            {
                this.Image.SetSprite(sprite);
            }
        }
    }
}
