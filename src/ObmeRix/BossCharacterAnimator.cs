/*
 * Drives a boss character's animator. Animation events become gameplay actions such as attacks,
 * effects, rising force and suicide. When certain animator states exit, the owner's pattern system
 * moves on, so each pattern step starts only after the previous animation ends. Playing-animation
 * flags added here (Spawn, ForceJump, DownJump, Flash, Transform) feed CheckPlayingAllAnimations,
 * which the Try methods use to refuse turning, moving, jumping, dashing and attacking while such
 * an animation runs. Leaving the battle-ready state reloads attack ammo and then notifies the boss
 * through Boss, the same Owner viewed as a BossCharacter.
 */
namespace ObmeRix
{
    public class BossCharacterAnimator : CharacterAnimator
    {
        protected BossCharacter Boss
        {
            // The 'as' cast yields null when the owner is not a BossCharacter;
            // OnAnimatorBattleReadyStateExit checks for that.
            get { return Owner as BossCharacter; }
        }

        public void UpdateAnimatorAttackDirectionParameter(int index)
        {
            // The index is sent as a float parameter, so index 2 becomes 2.0f; nothing is sent
            // while UseAttackDirection is off.
            if (UseAttackDirection)
            {
                UpdateAnimatorParameter("AttackDirection", (float)index);
            }
        }

        protected override void CallAnimationEvent(AnimationEventTypes eventType)
        {
            base.CallAnimationEvent(eventType);
            if (eventType != AnimationEventTypes.AttackReady)
            {
                Log.Error("CallAnimationEvent: {0}, {1}", eventType, this.GetHierarchyPath());
            }

            // The switch runs after the base handling, so the base class sees every event before
            // these actions.
            switch (eventType)
            {
                case AnimationEventTypes.Suicide:
                    Owner.MyVital.Suicide(null);
                    break;

                case AnimationEventTypes.Dash:
                    SpawnCharacterFX(CharacterFXTypes.DashIllusion);
                    break;

                case AnimationEventTypes.AttackReady:
                    Owner.characterRenderer.AttackReadyRenderer();
                    break;

                case AnimationEventTypes.Attack:
                    // The attack is performed before its effect is spawned, both on the frame
                    // where the clip raises the event.
                    Owner.attackSystem.DoAttack();
                    SpawnCharacterFX(CharacterFXTypes.Attack);
                    break;

                case AnimationEventTypes.Rising:
                    CallRisingAnimationEvent();
                    break;
            }
        }

        protected void CallRisingAnimationEvent()
        {
            // A new mover is built for each Rising event, with the owner as both owner and caster,
            // set up from FV_Rising and then handed to the owner.
            var forceMover = new ForceVelocityMover();
            forceMover.SetOwner(Owner);
            forceMover.SetCaster(Owner);
            forceMover.SetUp(FVNames.FV_Rising);
            Owner.SetForceVelocity(forceMover);
        }

        protected override void CallFlashAnimationEvent()
        {
            if (Owner.monsterFlashSystem != null)
            {
                // StartFlash runs only when TryFlash returns true; without a flash system the
                // event does nothing.
                if (Owner.monsterFlashSystem.TryFlash())
                {
                    Owner.monsterFlashSystem.StartFlash();
                }
            }
        }

        protected override void OnAnimatorSpawnStateEnter()
        {
            base.OnAnimatorSpawnStateEnter();
            // Marking Spawn as playing makes the Try checks refuse actions while it stays set.
            AddPlayingAnimation(PlayingAnimationStates.Spawn);
        }

        protected override void OnAnimatorSpawnStateExit()
        {
            base.OnAnimatorSpawnStateExit();
            if (Owner.countdownSystem != null)
            {
                // The countdown starts only once the spawn animation has finished.
                Owner.countdownSystem.StartCountdown();
            }
        }

        protected override void OnAnimatorBattleReadyStateExit()
        {
            base.OnAnimatorBattleReadyStateExit();
            if (Owner.ammoSystem != null)
            {
                // The reload steps run only when TryCommandReload accepts the Attack type: spawn
                // ammo, set its count, then reload one by one, all for Attack.
                if (Owner.ammoSystem.TryCommandReload(CharacterAttackTypes.Attack))
                {
                    Owner.ammoSystem.SpawnUCAmmo(CharacterAttackTypes.Attack);
                    Owner.ammoSystem.SetCountUCAmmo(CharacterAttackTypes.Attack);
                    Owner.ammoSystem.ReloadOneByOne(CharacterAttackTypes.Attack);
                }
            }

            // When Owner is not a BossCharacter, OnBattleReady is skipped and an error with the
            // hierarchy path is logged instead.
            if (Boss != null)
            {
                Boss.OnBattleReady();
            }
            else
            {
                Log.Error("보스 애니메이터에 보스 캐릭터가 설정되지 않았습니다. {0}", this.GetHierarchyPath());
            }
        }

        protected override void OnAnimatorDashEndStateExit()
        {
            base.OnAnimatorDashEndStateExit();
            // This and the following state exits (flash, attack, force jump, down jump, reload)
            // each end by advancing the pattern to its next step.
            ProcessNextStep();
        }

        protected override void OnAnimatorFlashStateExit()
        {
            base.OnAnimatorFlashStateExit();
            if (Owner.monsterFlashSystem != null)
            {
                // The flash cooldown starts before the next step is processed.
                Owner.monsterFlashSystem.StartFlashCooldown();
            }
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

        protected override void OnAnimatorDownJumpEndStateExit()
        {
            base.OnAnimatorDownJumpEndStateExit();
            ProcessNextStep();
        }

        protected override void OnAnimatorReloadStateExit()
        {
            base.OnAnimatorReloadStateExit();
            ProcessNextStep();
        }

        public override bool TryTurn()
        {
            // Turning is refused only when turn animations are in use and a tracked animation is
            // playing; otherwise it is allowed.
            if (UseTurnAnimation && CheckPlayingAllAnimations())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Move, jump, dash and attack share one rule: refused while any tracked animation plays,
        /// allowed otherwise.
        /// </summary>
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
            // Damage needs both the base check to pass and the owner not to block DamageAnimation.
            if (false == base.TryDamage())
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
            // Only the Dash and SubWeapon flags are cleared here; any other playing flags stay
            // set.
            RemovePlayingAnimation(PlayingAnimationStates.Dash);
            RemovePlayingAnimation(PlayingAnimationStates.SubWeapon);
        }

        public override void AnimationJump()
        {
            if (UseForceJumpAnimation)
            {
                if (Animator != null)
                {
                    // The ForceJump flag is added only when the trigger exists and was set, and
                    // only if it is not already playing.
                    if (Animator.UpdateAnimatorTriggerIfExists("ForceJump"))
                    {
                        if (false == CheckPlayingAnimation(PlayingAnimationStates.ForceJump))
                        {
                            AddPlayingAnimation(PlayingAnimationStates.ForceJump);
                        }
                    }
                }
            }
        }

        public override void AnimationDownJump()
        {
            if (Animator != null)
            {
                if (Animator.UpdateAnimatorTriggerIfExists("DownJump"))
                {
                    if (false == CheckPlayingAnimation(PlayingAnimationStates.DownJump))
                    {
                        AddPlayingAnimation(PlayingAnimationStates.DownJump);
                    }
                }
            }
        }

        public override void AnimationFlash()
        {
            if (UseFlashAnimation)
            {
                // Unlike the jumps, the Flash flag is added without checking whether it is already
                // playing.
                PlayAnimation("Flash");
                AddPlayingAnimation(PlayingAnimationStates.Flash);
            }
        }

        public override void AnimationChase()
        {
            if (Animator != null)
            {
                UpdateAnimatorParameter("Chase", true);
            }
        }

        public override void AnimationAttack(int order)
        {
            base.AnimationAttack(order);
            UpdateAnimatorAttackOrderParameter(order);
        }

        public void AnimationKiting()
        {
            if (Animator != null)
            {
                UpdateAnimatorParameter("Kiting", true);
            }
        }

        public override void AnimationDamage()
        {
        }

        public void AnimationTransform(int phase)
        {
            // While a Transform is already playing this does nothing; otherwise the phase is set
            // as a float before the animation starts, so phase 3 sets Phase to 3.0f.
            if (!CheckPlayingAnimation(PlayingAnimationStates.Transform))
            {
                AddPlayingAnimation(PlayingAnimationStates.Transform);
                UpdateAnimatorParameter("Phase", (float)phase);
                PlayAnimation("Transform");
            }
        }

        protected void ProcessNextStep()
        {
            if (Owner.patternSystem != null)
            {
                // NextStep comes before ProcessStep, so the step processed is the one just
                // advanced to; without a pattern system nothing happens.
                Owner.patternSystem.NextStep();
                Owner.patternSystem.ProcessStep();
            }
        }
    }
}
