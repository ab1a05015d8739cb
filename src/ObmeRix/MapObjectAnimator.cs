/*
 * Drives a map object's animator and reports animator state changes back to its owning MapObject
 * and to serialized events. The methods for spawn, destroy, operate, success and failure fire
 * triggers through the base-class helpers. The other methods check m_animator for null and then
 * call the IfExists setters on it directly. OnInit registers one enter handler and four exit
 * handlers. Each handler filters by state name, so it acts only when its own state ("Spawn",
 * "Operate", "Destroy" or "Unlock") is the one reported. In each handler the Owner is notified
 * before the matching serialized event is invoked.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>오브젝트 전용 애니메이터</summary>
    public class MapObjectAnimator : XAnimator
    {
        /// <summary>
        /// Receives the state-exit and animation-event notifications; every use is null-checked, so
        /// an unassigned Owner leaves only the serialized events firing.
        /// </summary>
        public MapObject Owner;

        /// <summary>
        /// Inspector hooks that fire after the Owner call in the matching handler below;
        /// OnUnlockStateEnterCallback has no Owner counterpart.
        /// </summary>
        public MapObjectAnimationEvent OnSpawnStateExitCallback;
        public MapObjectAnimationEvent OnDespawnStateExitCallback;
        public MapObjectAnimationEvent OnUnlockStateEnterCallback;
        public MapObjectAnimationEvent OnUnlockStateExitCallback;
        public MapObjectAnimationEvent OnOperateEventCallback;
        public MapObjectAnimationEvent OnOperateStateExitCallback;
        public MapObjectAnimationEvent OnRewardEventCallback;

        protected override void OnInit()
        {
            // Base initialisation runs first, presumably to prepare the animator before the
            // callbacks are registered.
            base.OnInit();

            RegisterEnterCallback(OnUnlockEnter);

            RegisterExitCallback(OnSpawnExit);
            RegisterExitCallback(OnUnlockExit);
            RegisterExitCallback(OnOperateExit);
            RegisterExitCallback(OnDestroyExit);
        }

        public void Spawn()
        {
            UpdateAnimatorTrigger("Spawn");
        }

        public bool Destroy()
        {
            // Returns whatever the base trigger helper reports, so callers can tell whether the
            // Destroy trigger was applied.
            return UpdateAnimatorTrigger("Destroy");
        }

        public void Operate()
        {
            // IsOperated is cleared before the Operate trigger, so it becomes true again only when
            // Operated() is called; Rollback clears it the same way.
            UpdateAnimatorBool("IsOperated", false);
            UpdateAnimatorTrigger("Operate");
        }

        public void Operated()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorBoolIfExists("IsOperated", true);
            }
        }

        public void Hit()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorTriggerIfExists("Hit");
            }
        }

        public void Hit(bool facingRight)
        {
            if (m_animator != null)
            {
                // DirectionalX is set before the Hit trigger fires: facingRight true gives 1,
                // false gives -1.
                m_animator.UpdateAnimatorFloatIfExists("DirectionalX", facingRight ? 1 : -1);
                m_animator.UpdateAnimatorTriggerIfExists("Hit");
            }
        }

        public void Rollback()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorBoolIfExists("IsOperated", false);
                m_animator.UpdateAnimatorTriggerIfExists("Rollback");
            }
        }

        public void Lock()
        {
            if (m_animator != null)
            {
                // Locking sets both a float parameter (1 when locked, 0 when unlocked) and a bool,
                // so either kind of condition in the controller sees the state.
                m_animator.UpdateAnimatorFloatIfExists("Locked", 1);
                m_animator.UpdateAnimatorBoolIfExists("IsLocked", true);
            }
        }

        public void Unlock()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorFloatIfExists("Locked", 0);
                m_animator.UpdateAnimatorBoolIfExists("IsLocked", false);
            }
        }

        public void Success()
        {
            UpdateAnimatorTrigger("Success");
        }

        public void Failure()
        {
            UpdateAnimatorTrigger("Failure");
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

        public void AnimationOperateEvent()
        {
            // The Owner is notified first, then the serialized event, so inspector listeners run
            // after the MapObject has reacted.
            if (Owner != null)
            {
                Owner.OnAnimationOperateEvent();
            }
            if (OnOperateEventCallback != null)
            {
                OnOperateEventCallback.Invoke();
            }
        }

        public void AnimationRewardEvent()
        {
            if (Owner != null)
            {
                Owner.OnAnimationRewardEvent();
            }
            if (OnRewardEventCallback != null)
            {
                OnRewardEventCallback.Invoke();
            }
        }

        protected void OnSpawnExit(AnimatorStateInfo stateInfo)
        {
            // Exit handlers receive every exit, so the name check confines this one to the "Spawn"
            // state.
            if (stateInfo.IsName("Spawn"))
            {
                if (Owner != null)
                {
                    Owner.OnAnimatorSpawnStateExit();
                }
                if (OnSpawnStateExitCallback != null)
                {
                    OnSpawnStateExitCallback.Invoke();
                }
            }
        }

        protected void OnOperateExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("Operate"))
            {
                if (Owner != null)
                {
                    Owner.OnAnimatorOperateStateExit();
                }
                if (OnOperateStateExitCallback != null)
                {
                    OnOperateStateExitCallback.Invoke();
                }
            }
        }

        protected void OnDestroyExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("Destroy"))
            {
                if (Owner != null)
                {
                    // Leaving the "Destroy" state is what despawns the Owner; Destroy() only fires
                    // the trigger.
                    Owner.Despawn();
                }
                if (OnDespawnStateExitCallback != null)
                {
                    OnDespawnStateExitCallback.Invoke();
                }
            }
        }

        protected void OnUnlockEnter(AnimatorStateInfo stateInfo)
        {
            // Only the serialized event is raised on entering "Unlock"; the Owner is told on exit
            // instead.
            if (stateInfo.IsName("Unlock"))
            {
                if (OnUnlockStateEnterCallback != null)
                {
                    OnUnlockStateEnterCallback.Invoke();
                }
            }
        }

        protected void OnUnlockExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("Unlock"))
            {
                if (Owner != null)
                {
                    Owner.OnAnimatorUnlockStateExit();
                }
                if (OnUnlockStateExitCallback != null)
                {
                    OnUnlockStateExitCallback.Invoke();
                }
            }
        }
    }
}
