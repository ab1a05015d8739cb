/*
 * Wraps a Unity Animator with parameter setters that tolerate a missing Animator, a Play that is
 * skipped while the object is inactive, and state enter/exit callbacks. AutoGetComponents looks up
 * the Animator during Awake, and OnInit looks it up again if the field is still empty. Callers
 * subscribe through the Register methods, and OnAnimatorStateEnter/Exit forward each state change
 * to every subscriber.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary> 애니메이터 (오브젝트, NPC, UI 애니메이터의 기본) </summary>
    public class XAnimator : XBehaviour, IAnimatorStateMachine
    {
        public Animator m_animator;                                     // 내부의 애니메이터

        private UnityAction<AnimatorStateInfo> _enterCallback;           // 상태 진입시 호출
        private UnityAction<AnimatorStateInfo> _exitCallback;            // 상태 종료시 호출

        public override void AutoGetComponents()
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

        // 상태 콜백 ------------------

        public void RegisterEnterCallback(UnityAction<AnimatorStateInfo> callback)
        {
            // Delegates are combined, so registering the same callback twice invokes it twice per
            // state change.
            _enterCallback += callback;
        }

        public void RegisterExitCallback(UnityAction<AnimatorStateInfo> callback)
        {
            _exitCallback += callback;
        }

        public virtual void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_enterCallback != null)
            {
                _enterCallback.Invoke(stateInfo);
            }
        }

        public virtual void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_exitCallback != null)
            {
                _exitCallback.Invoke(stateInfo);
            }
        }

        // 파라메터 ------------------

        /// <summary> 트리거가 있으면 설정하고 true를 반환한다. </summary>
        public bool UpdateAnimatorTrigger(string triggerName)
        {
            if (m_animator == null)
            {
                // With no Animator nothing is set and false is returned, so callers can handle it
                // like a parameter that wasn't set.
                return false;
            }

            return m_animator.UpdateAnimatorTriggerIfExists(triggerName);
        }

        public bool UpdateAnimatorBool(string parameterName, bool value)
        {
            if (m_animator == null)
            {
                return false;
            }

            return m_animator.UpdateAnimatorBoolIfExists(parameterName, value);
        }

        public bool UpdateAnimatorFloat(string parameterName, float value)
        {
            if (m_animator == null)
            {
                return false;
            }

            return m_animator.UpdateAnimatorFloatIfExists(parameterName, value);
        }

        // 재생 ------------------

        public void Play(string stateName)
        {
            // Play is ignored while the object or a parent is inactive, and nothing is queued for
            // later.
            if (!ActiveInHierarchy)
            {
                return;
            }

            if (m_animator == null)
            {
                return;
            }

            m_animator.Play(stateName);
        }

        /// <summary> 피격 반응 (Hit 트리거) </summary>
        public void AnimationHit()
        {
            // The result is discarded, so an Animator without a "Hit" trigger simply shows no
            // reaction.
            UpdateAnimatorTrigger("Hit");
        }
    }
}
