/*
 * Shows the gear panel frame for a grade on one XSpriteRenderer, and does nothing when the
 * renderer is missing.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearPanelRenderer : XBehaviour
    {
        public XSpriteRenderer Renderer;

        public override void AutoGetComponents()
        {
            Renderer = GetComponent<XSpriteRenderer>();
        }

        public void Setup(GradeNames gradeName)
        {
            if (Renderer != null)
            {
                Renderer.SetSprite(SpriteEx.GetGearPanelFrame(gradeName));
            }
        }
    }
}
