/*
 * Pooled risk marker: Press punches the scale and briefly tints the image through its _Blend
 * material color. The Lean.Pool spawn and despawn hooks do nothing.
 */
using Lean.Pool;
using System.Collections;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIRiskInteraction : XBehaviour, IPoolable
    {
        public UCBaseImage Image;

        private Color redColor = new Color(1, 0, 0, 0);
        private Coroutine coroutine = null;

        public override void AutoGetComponents()
        {
            Image = GetComponentInChildren<UCBaseImage>();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        /// <summary>
        /// Presses during a running flash only punch; the coroutine field blocks a second flash.
        /// </summary>
        public void Press()
        {
            PunchScale1Rewind();

            if (coroutine == null)
            {
                coroutine = StartXCoroutine(ProcessBlendColor());
            }
        }

        /// <summary>
        /// Holds the tint for 0.15 seconds, then clears it and releases the guard.
        /// </summary>
        private IEnumerator ProcessBlendColor()
        {
            SetMaterialColor(redColor);
            yield return new WaitForSeconds(0.15f);
            SetMaterialColor(Color.clear);

            coroutine = null;
        }

        private void SetMaterialColor(Color color)
        {
            if (Image != null)
            {
                Image.SetMaterialColor("_Blend", color);
            }
        }
    }
}
