/*
 * An animation helper for an NPC. It plays the spawn, destroy and operate animations through
 * animator triggers and falls back to playing the state by name when the trigger is not updated.
 * It sets the operated, locked and sensed parameters only where they exist. When the Spawn or
 * Destroy state exits, it notifies Owner: the Spawn exit is reported to the owner, and the Destroy
 * exit despawns the owner, so despawning waits for the destroy animation to finish.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class NPCAnimator : XAnimator, IAnimatorStateMachine
    {
        public NPC Owner;
        public bool UseSpawnAnimation;
        public bool UseOperateAnimation;

        public UnityAction ActionSpawnAnimationExit;
        public UnityAction ActionDespawnAnimationExit;

        public override void AutoSetting()
        {
            gameObject.layer = 10;
        }

        public override void AutoNaming()
        {
        }

        public override void AutoGetComponents()
        {
            // Owner is the nearest NPC up the hierarchy.
            Owner = this.FindFirstParentCompnent<NPC>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            RegisterExitCallback(OnSpawnExit);
            // Both callbacks are registered for state exits and check the state name, so exits of
            // other states do nothing.
            RegisterExitCallback(OnDestroyExit);
        }

        public void Spawn()
        {
            if (UseSpawnAnimation)
            {
                if (UpdateAnimatorTrigger("Spawn") == false)
                {
                    // Used when UpdateAnimatorTrigger returns false.
                    Play("Spawn");
                }
            }
        }

        /// <summary>
        /// UseSpawnAnimation does not gate this one; the destroy animation always plays.
        /// </summary>
        public void Destroy()
        {
            if (UpdateAnimatorTrigger("Destroy") == false)
            {
                Play("Destroy");
            }
        }

        public void Operate()
        {
            if (UseOperateAnimation)
            {
                // IsOperated is cleared before the Operate trigger and set to true again in
                // Operated.
                UpdateAnimatorBool("IsOperated", false);
                if (UpdateAnimatorTrigger("Operate") == false)
                {
                    Play("Operate");
                }
            }
        }

        public void Operated()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorBoolIfExists("IsOperated", true);
            }
        }

        public void Lock()
        {
            if (m_animator != null)
            {
                // Sets both the float and the bool so that a controller using either parameter
                // responds.
                m_animator.UpdateAnimatorFloatIfExists("Locked", 1.0f);
                m_animator.UpdateAnimatorBoolIfExists("IsLocked", true);
            }
        }

        public void Unlock()
        {
            if (m_animator != null)
            {
                m_animator.UpdateAnimatorFloatIfExists("Locked", 0.0f);
                m_animator.UpdateAnimatorBoolIfExists("IsLocked", false);
            }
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

        protected void OnSpawnExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("Spawn"))
            {
                if (Owner != null)
                {
                    Owner.OnAnimatorSpawnStateExit();
                }
            }
        }

        protected void OnDestroyExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("Destroy"))
            {
                if (Owner != null)
                {
                    // The NPC is despawned only after the Destroy state has finished.
                    Owner.Despawn();
                }
            }
        }
    }
}
