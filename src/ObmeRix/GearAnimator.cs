/*
 * Drives a gear's Animator and short DOTween shakes. Spawn, destroy, purchase failure and purchase
 * success each set an Animator trigger, and sensor enter and exit toggle the IsSensed bool.
 * Failure also starts a 0.1-second position shake, and success a 0.1-second scale shake. Each
 * shake is held in its own field, so at most one of each kind runs at a time. That field is
 * cleared when the tween completes or when Destroy kills it.
 */
using DG.Tweening;
using UnityEngine;

namespace ObmeRix
{
    public class GearAnimator : XBehaviour, IAnimatorStateMachine
    {
        /// <summary>
        /// Filled by AutoSetting from the same GameObject, and OnInit repeats the lookup if it is
        /// still unassigned. Every method below does nothing to the Animator when it is missing.
        /// </summary>
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Non-null while a failure shake runs. Its onComplete sets it back to null, which lets the
        /// next PurchaseFailure shake again.
        /// </summary>
        private Tweener m_shakeFailureTweener;
        private Tweener m_shakeSuccessTweener;

        public override void AutoSetting()
        {
            m_animator = GetComponent<Animator>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
        }

        // 애니메이션 트리거 업데이트 메서드
        public void UpdateAnimatorTrigger(string triggerName)
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorTriggerIfExists(triggerName);
            }
        }

        public void AnimationSpawn()
        {
            UpdateAnimatorTrigger("Spawn");
        }

        public void Destroy()
        {
            UpdateAnimatorTrigger("Destroy");

            if (this.m_shakeFailureTweener != null)
            {
                // Killing without completing does not fire onComplete, so the field is cleared by
                // hand. Otherwise a later PurchaseFailure would see a stale tweener and never
                // shake.
                TweenExtensions.Kill(this.m_shakeFailureTweener, false);
                this.m_shakeFailureTweener = null;
            }
            if (this.m_shakeSuccessTweener != null)
            {
                TweenExtensions.Kill(this.m_shakeSuccessTweener, false);
                this.m_shakeSuccessTweener = null;
            }
        }

        public void PurchaseFailure()
        {
            UpdateAnimatorTrigger("Failure");

            if (this.m_shakeFailureTweener == null)
            {
                // Shakes for 0.1 s with strength 1, vibrato 10, randomness 90, no snapping and a
                // fade-out. Calls made while it runs only set the trigger.
                this.m_shakeFailureTweener = this.transform.DOShakePosition(0.1f, 1f, 10, 90f, false, true);
                this.m_shakeFailureTweener.onComplete = delegate ()
                {
                    this.m_shakeFailureTweener = null;
                };
            }
        }

        public void AnimationPurchaseSuccess()
        {
            UpdateAnimatorTrigger("Success");

            if (this.m_shakeSuccessTweener == null)
            {
                // Uses the same settings as the failure shake but on scale, so repeated success
                // calls within 0.1 s do not stack.
                this.m_shakeSuccessTweener = transform.DOShakeScale(0.1f, 1f, 10, 90f, true);
                this.m_shakeSuccessTweener.onComplete = delegate ()
                {
                    this.m_shakeSuccessTweener = null;
                };
            }
        }

        public void OnSuccess()
        {
        }

        public void OnEnterSensor()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorBoolIfExists("IsSensed", true);
            }
        }

        public void OnExitSensor()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorBoolIfExists("IsSensed", false);
            }
        }

        public virtual void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // OnSuccess is called when the Animator leaves the state named Success. Entering a
            // state does nothing here.
            if (stateInfo.IsName("Success"))
            {
                OnSuccess();
            }
        }

    }
}
