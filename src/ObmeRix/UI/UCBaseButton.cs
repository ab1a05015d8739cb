/*
 * Wraps a UI button whose animator states are driven by named triggers, and forwards clicks to a
 * callback that can be assigned at any time. Press, PressFail, Select, Deselect, Disable and
 * Expensive each do nothing when Animator is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObmeRix.UI
{
    public class UCBaseButton : XBehaviour
    {
        public Button Button;
        public Animator Animator;
        public Text Text;

        public Image Background;
        public Image Selected;
        public Image Outline;

        /// <summary>
        /// Read when the click happens, so it may be assigned or replaced after OnInit without
        /// registering again.
        /// </summary>
        public UnityEngine.Events.UnityAction OnClickCallback;

        protected override void OnInit()
        {
            base.OnInit();

            if (Button != null)
            {
                // Registered once per init. A button with no Button component never raises OnClick
                // on its own, but OnClick can still be called directly.
                Button.onClick.AddListener(OnClick);
            }
        }

        public void Press()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Press");
            }
        }

        public void PressFail()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("PressFail");
            }
        }

        /// <summary>
        /// Virtual so derived buttons can add their own selection visuals on top of the trigger.
        /// </summary>
        public virtual void Select()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Select");
            }
        }

        public virtual void Deselect()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Deselect");
            }
        }

        public void Disable()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Disable");
            }
        }

        public void Expensive()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Expensive");
            }
        }

        public void OnClick()
        {
            // With no callback assigned, a click does nothing.
            if (OnClickCallback != null)
            {
                OnClickCallback();
            }
        }
    }
}
