/*
 * Sets one XSpriteRenderer to a gear's icon, looked up by gear name, or back to an assigned
 * default sprite.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearIconRenderer : XBehaviour
    {
        public XSpriteRenderer Renderer;

        public Sprite DefaultSprite;

        public override void AutoGetComponents()
        {
            Renderer  = GetComponent<XSpriteRenderer>();
        }

        public void SetIcon(GearNames gearName)
        {
            if (Renderer != null)
            {
                Renderer.SetSprite(SpriteEx.GetGearIcon(gearName));
            }
        }

        public void ResetIcon()
        {
            // Without a DefaultSprite, the current icon is left as it is.
            if (Renderer != null && DefaultSprite != null)
            {
                Renderer.SetSprite(DefaultSprite);
            }
        }
    }
}
