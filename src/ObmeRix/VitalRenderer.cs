/*
 * Starts the damage blend on every assigned sprite renderer, skipping empty slots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix {
    public class VitalRenderer : XBehaviour {
        public  XSpriteRenderer[] Renderers;

        public void OnDamage() {
            // An unassigned array means there is nothing to flash.
            if (Renderers == null) {
                return;
            }
            for (int i = 0; i < Renderers.Length; i++) {
                if (Renderers[i] != null) {
                    Renderers[i].StartBlendDamage();
                }
            }
        }
    }
}
