/*
 * Drives the global 2D light through an Animator whose trigger names match the AnimationTriggers
 * enum. The global light event carries one enum value, and the listener fires the trigger named by
 * that value. UpdateAnimatorTrigger fires the locally set Trigger instead, and only when it is not
 * None. Both paths do nothing without an Animator.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using ObmeRix;

namespace ObmeRix
{
    public class GlobalLight : XBehaviour
    {
        /// <summary>
        /// Only the member names reach the Animator, through ToString; this class never uses the
        /// numeric values. Renaming a member breaks its match with the Animator trigger.
        /// </summary>
        public enum AnimationTriggers
        {
            None = 0,

            // 엘렉트라 보스 패턴
            Electra = 4410,
            ElectraPattern1 = 4411,
            ElectraPattern2 = 4412,
            ElectraPattern3 = 4413,
            ElectraPattern4 = 4414,

            // 판투스 보스
            Panus = 54010,
            PanusTransform = 54011,

            // 우라노스 보스
            Uranos = 54020,
            UranosFlash = 54021,

            // 튜토리얼
            Tutorial = 10000,
            FireEsperanzaSubWeapon = 10001,
            EsperanzaCinematicElectraSpawn = 10002,
            EsperanzaCinematicElectraAttack = 10003,
        }

        public Light2D GlobalLight2D;
        public Animator Animator;
        public AnimationTriggers Trigger;

        public override void AutoGetComponents()
        {
            // Both components are looked up on this same GameObject.
            GlobalLight2D = GetComponent<Light2D>();
            Animator = GetComponent<Animator>();
        }

        protected override void RegisterGlobalEvent()
        {
            GlobalEvent<AnimationTriggers>.Register(GlobalEventType.GLOBAL_LIGHT_INTENSITY_CHANGED, OnGlobalLightIntensityChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            GlobalEvent<AnimationTriggers>.Unregister(GlobalEventType.GLOBAL_LIGHT_INTENSITY_CHANGED, OnGlobalLightIntensityChanged);
        }

        private void OnGlobalLightIntensityChanged(AnimationTriggers triggerName)
        {
            if (Animator == null)
            {
                return;
            }

            // None is not filtered here, so an event carrying None passes its name to the Animator
            // like any other value.
            Animator.UpdateAnimatorTriggerIfExists(triggerName.ToString());
        }

        public void UpdateAnimatorTrigger()
        {
            if (Animator == null)
            {
                return;
            }

            if (Trigger != AnimationTriggers.None)
            {
                Animator.UpdateAnimatorTriggerIfExists(Trigger.ToString());
            }
        }
    }
}
