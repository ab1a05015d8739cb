/*
 * Plays a spawn animation on focus and a despawn animation on unfocus, and the flag makes sure
 * despawn plays only after a focus.
 */
using Lean.Pool;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCFocusImage : XBehaviour
    {
        public XAnimator FocusAnimator;
        public UCBaseImage FocusImage;

        private bool m_isFocus = false;

        public void Focus()
        {
            this.m_isFocus = true;
            this.FocusAnimator.Play("Spawn");
        }

        public void UnFocus()
        {
            if (this.m_isFocus)
            {
                this.m_isFocus = false;
                this.FocusAnimator.Play("Despawn");
            }
        }
    }
}
