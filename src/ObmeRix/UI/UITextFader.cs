/*
 * Plays flicker animations on the animator of the same object. It starts with the slow state, and
 * FlickerFast switches to another state by name.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UITextFader : XBehaviour
    {
        [SerializeField]
        protected Animator m_animator;

        protected override void OnInit()
        {
            base.OnInit();

            // Replaces any serialized animator with the component on this object, which is null if
            // there is none.
            m_animator = GetComponent<Animator>();
        }

        protected void Start()
        {
            FlickerSlow();
        }

        public void FlickerSlow()
        {
            if (m_animator != null)
            {
                m_animator.Play("FlickerSlow");
            }
        }

        public void FlickerFast()
        {
            if (m_animator != null)
            {
                m_animator.Play("FlickerFast");
            }
        }
    }
}
