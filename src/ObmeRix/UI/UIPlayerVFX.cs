/*
 * Shows a UI image overlay only while its animator is in the PowerAttack or Damage state, in
 * response to player damage and death events. OnStart registers the two global handlers and hides
 * both the image and the animator, and OnRelease unregisters the handlers. Each handler enables
 * the animator and plays a state. The IAnimatorStateMachine enter and exit callbacks then switch
 * the image on and off, so its visibility follows the animation rather than the events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UIPlayerVFX : XBehaviour, IAnimatorStateMachine
    {
        [SerializeField]
        private Image m_image;

        [SerializeField]
        private Animator m_animtor;

        protected override void OnStart()
        {
            base.OnStart();

            GlobalEvent<XDamage>.Register(GlobalEventType.PLAYER_CHARACTER_DAMAGED, OnPlayerCharacterDamaged);
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);

            if (m_image != null)
            {
                m_image.enabled = false;
            }

            if (m_animtor != null)
            {
                m_animtor.enabled = false;
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            GlobalEvent<XDamage>.Unregister(GlobalEventType.PLAYER_CHARACTER_DAMAGED, OnPlayerCharacterDamaged);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
        }

        /// <summary>
        /// Returns while the image is already showing, so an overlay that is playing is not
        /// restarted.
        /// </summary>
        protected void OnPlayerCharacterPowerAttackEnemy(int damageIndex)
        {
            if (m_image.enabled)
            {
                return;
            }

            if (m_animtor != null)
            {
                m_animtor.enabled = true;
                m_animtor.Play("PowerAttack");
            }
        }

        /// <summary>
        /// Hits whose ResultDamage is zero play no effect.
        /// </summary>
        protected void OnPlayerCharacterDamaged(XDamage damageInfo)
        {
            if (damageInfo.ResultDamage == 0)
            {
                return;
            }

            if (m_animtor != null)
            {
                m_animtor.enabled = true;
                m_animtor.Play("Damage");
            }
        }

        /// <summary>
        /// Death reuses the Damage state rather than a separate animation.
        /// </summary>
        protected void OnPlayerCharacterDied()
        {
            if (m_animtor != null)
            {
                m_animtor.enabled = true;
                m_animtor.Play("Damage");
            }
        }

        /// <summary>
        /// Entering either named state shows the image. Any other state leaves it unchanged.
        /// </summary>
        public void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName("PowerAttack"))
            {
                m_image.enabled = true;
            }

            if (stateInfo.IsName("Damage"))
            {
                m_image.enabled = true;
            }
        }

        /// <summary>
        /// Leaving either state hides the image again. The animator itself stays enabled.
        /// </summary>
        public void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.IsName("PowerAttack"))
            {
                m_image.enabled = false;
            }

            if (stateInfo.IsName("Damage"))
            {
                m_image.enabled = false;
            }
        }
    }
}
