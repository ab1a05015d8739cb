/*
 * Puts one gear icon sprite on every child SpriteRenderer. The sprite is loaded under "gear_icon_"
 * followed by the gear name in lower case.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearRenderer : XBehaviour
    {
        public SpriteRenderer[] Renderers;

        public override void AutoGetComponents()
        {
            Renderers = GetComponentsInChildren<SpriteRenderer>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Looks the renderers up at runtime when the field was not filled in the editor.
            if (Renderers == null)
            {
                Renderers = GetComponentsInChildren<SpriteRenderer>();
            }
        }

        public void SetSprite(GearNames gearName)
        {
            Sprite sprite = ResourcesManager.LoadSprite($"gear_icon_{gearName.ToString().ToLower()}");

            // If no sprite is found, the renderers keep whatever they showed before.
            if (sprite == null)
            {
                return;
            }

            if (Renderers != null)
            {
                for (int i = 0; i < Renderers.Length; i++)
                {
                    Renderers[i].sprite = sprite;
                }
            }
        }
    }
}
