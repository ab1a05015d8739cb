/*
 * Animator behaviour for summoned characters. On init, each instance's animator speed is
 * randomised between 0.9 and 1.1. The attack, blink, dash-end, force-jump-end and reload state
 * exits advance and run the owner's pattern system. Spawn exit starts the countdown, and dash or
 * force-jump exit stops the matching attack. The Try* gates refuse actions while
 * CheckPlayingAllAnimations reports true, and TryDamage also refuses while the owner blocks the
 * DamageAnimation state.
 */
using DG.Tweening;

namespace ObmeRix
{
    public class SummonCharacterAnimator : CharacterAnimator
    {
        protected override void OnInit()
        {
            base.OnInit();

            if (Animator != null)
            {
                Animator.speed = RandomEx.Range(0.9f, 1.1f);
            }
        }

        public void UpdateAnimatorAttackDirectionParameter(int index)
        {
            // Skipped entirely when UseAttackDirection is off, so the parameter keeps its last
            // value.
            if (UseAttackDirection)
            {
                UpdateAnimatorParameter("AttackDirection", (float)index);
            }
        }

        // 공격준비 이펙트
        protected override void CallAttackReadyAnimationEvent()
        {
            // This override does not call the base handler. It spawns the AttackReady effect and
            // notifies the renderer when the owner has one.
            SpawnCharacterFX(CharacterFXTypes.AttackReady);

            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.AttackReadyRenderer();
            }
        }

        // 대시 이펙트 
        protected override void CallDashAnimationEvent()
        {
            base.CallDashAnimationEvent();

            SpawnCharacterFX(CharacterFXTypes.DashIllusion);
        }

        protected void CallBlinkAnimationEvent()
        {
        }
        protected void CallForceBlinkAnimationEvent()
        {
        }

        protected void CallDyingAniamtionEvent(int order)
        {
            // The animation event's integer is forwarded unchanged as the dying-attack order.
            // Nothing happens without an owner or an attack system.
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.DoDyingAttack(order);
            }
        }

        /// <summary>
        /// Empty override, so the base flash handling does not run for summons.
        /// </summary>
        protected override void CallFlashAnimationEvent()
        {
        }

        protected override void OnAnimatorSpawnStateEnter()
        {
            base.OnAnimatorSpawnStateEnter();

            AddPlayingAnimation(PlayingAnimationStates.Spawn);
        }
        protected override void OnAnimatorSpawnStateExit()
        {
            base.OnAnimatorSpawnStateExit();

            // The countdown starts only once the spawn animation has finished, and only for owners
            // that have a countdown system.
            if (Owner.countdownSystem != null)
            {
                Owner.countdownSystem.StartCountdown();
            }
        }

        protected override void OnAnimatorDashStateExit()
        {
            base.OnAnimatorDashStateExit();

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopDashAttack();
            }
        }
        protected override void OnAnimatorDashEndStateExit()
        {
            base.OnAnimatorDashEndStateExit();

            ProcessNextStep();
        }

        protected override void OnAnimatorForceJumpStateExit()
        {
            base.OnAnimatorForceJumpStateExit();

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.StopForceJumpAttack();
            }
        }

        protected override void OnAnimatorBlinkStateExit()
        {
            base.OnAnimatorBlinkStateExit();

            ProcessNextStep();
        }

        protected override void OnAnimatorAttackStateExit()
        {
            base.OnAnimatorAttackStateExit();

            ProcessNextStep();
        }

        protected override void OnAnimatorForceJumpEndStateExit()
        {
            base.OnAnimatorForceJumpEndStateExit();

            ProcessNextStep();
        }

        protected override void OnAnimatorReloadStateExit()
        {
            base.OnAnimatorReloadStateExit();

            ProcessNextStep();
        }

        public override bool TryTurn()
        {
            // With turn animations disabled, turning is always allowed, even while other
            // animations are playing.
            if (!UseTurnAnimation)
            {
                return true;
            }

            if (CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        public override bool TryMove()
        {
            if (CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        public override bool TryJump()
        {
            if (CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        public override bool TryDash()
        {
            if (CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        public override bool TryAttack()
        {
            if (CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        public override bool TryDamage()
        {
            // Base checks run first; a summon then also refuses damage reactions while its
            // DamageAnimation state is blocked.
            if (!base.TryDamage())
            {
                return false;
            }

            if (Owner.IsBlockedState(BuffState.DamageAnimation))
            {
                return false;
            }

            return true;
        }

        public override void AnimatorDespawn()
        {
            // Only the Dash and SubWeapon flags are cleared here, and the base despawn handling is
            // not called.
            RemovePlayingAnimation(PlayingAnimationStates.Dash);
            RemovePlayingAnimation(PlayingAnimationStates.SubWeapon);
        }

        public override void AnimationJump()
        {
            if (FXController != null)
            {
                // The jump effect spawns only when an FX controller exists; the ForceJump flag is
                // added either way.
                FXController.SpawnFX(CharacterFXTypes.Jump);
            }

            AddPlayingAnimation(PlayingAnimationStates.ForceJump);
        }

        public override void AnimationBlink()
        {
            PlayAnimation("Blink");

            // The guard keeps a single Blink entry even if the blink animation is requested
            // repeatedly.
            if (!CheckPlayingAnimation(PlayingAnimationStates.Blink))
            {
                AddPlayingAnimation(PlayingAnimationStates.Blink);
            }
        }

        public override void AnimationChase()
        {
            UpdateAnimatorParameter("Chase", true);
        }

        public void AnimationKiting()
        {
            UpdateAnimatorParameter("Kiting", true);
        }

        public override void AnimationDamage()
        {
            base.AnimationDamage();

            RefreshDamageCoreParameter();
        }
        private void RefreshDamageCoreParameter()
        {
            // Core is set to 1 while the owner has the ElectricShock buff and to 0 otherwise. It
            // is refreshed on every damage animation, and the owner must have a buff system.
            if (Owner.buffSystem.ContainsKey(BuffNames.ElectricShock))
            {
                UpdateAnimatorParameter("Core", 1f);
                return;
            }

            UpdateAnimatorParameter("Core", 0f);
        }

        protected void ProcessNextStep()
        {
            if (Owner.patternSystem != null)
            {
                // The order is fixed: NextStep first, then ProcessStep. Both are skipped when the
                // owner has no pattern system.
                Owner.patternSystem.NextStep();
                Owner.patternSystem.ProcessStep();
            }
        }
    }
}
