/*
 * Drives a monster's Animator on top of the shared CharacterAnimator. Action requests such as die,
 * attack, damage or blink set animator triggers and parameters and register entries in the
 * playing-animation set. Animation events and state-exit callbacks route back into the owner's
 * attack, blink, flash, countdown and pattern systems. Most exit callbacks end in ProcessNextStep,
 * so the monster's pattern advances when an animation finishes. The movement, jump, dash and
 * attack Try gates refuse while CheckPlayingAllAnimations reports an animation playing.
 */
using UnityEngine;

namespace ObmeRix
{
    public class MonsterCharacterAnimator : CharacterAnimator
    {
        /// <summary>
        /// Holds the most recent trigger passed through UpdateAnimatorTriggerParameter, except the
        /// literal "Die". A Dying attack name or a custom die name is still stored.
        /// </summary>
        public string LastTriggerName;

        /// <summary>
        /// Returns null when Owner is not a MonsterCharacter.
        /// </summary>
        protected MonsterCharacter Monster
        {
            get
            {
                return Owner as MonsterCharacter;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Animator != null)
            {
                // Gives each instance a playback speed between 0.9 and 1.1, so monsters
                // initialised together drift out of step. Die and Suicide call ResetAnimatorSpeed
                // before playing.
                Animator.speed = RandomEx.Range(0.9f, 1.1f);
            }
        }

        public void UpdateAnimatorAttackDirectionParameter(int index)
        {
            // AnimationAttack writes the same 0, 1 or 2 here as it writes to the attack order.
            UpdateAnimatorParameter("AttackDirection", (float)index);
        }

        protected override void CallAnimationEvent(AnimationEventTypes eventType)
        {
            base.CallAnimationEvent(eventType);

            // Runs after the base handling. For Attack, damage is dealt through DoAttack before
            // the attack FX is spawned.
            switch (eventType)
            {
                case AnimationEventTypes.Suicide:
                    Owner.MyVital.Suicide();
                    break;
                case AnimationEventTypes.AttackReady:
                    SpawnCharacterFX(CharacterFXTypes.AttackReady);
                    Owner.characterRenderer.AttackReadyRenderer();
                    break;

                case AnimationEventTypes.Attack:
                    Owner.attackSystem.DoAttack();
                    SpawnCharacterFX(CharacterFXTypes.Attack);
                    break;
            }
        }

        /// <summary>
        /// Does not call the base. The renderer step is skipped when the owner has no
        /// characterRenderer.
        /// </summary>
        protected override void CallAttackReadyAnimationEvent()
        {
            SpawnCharacterFX(CharacterFXTypes.AttackReady);

            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.AttackReadyRenderer();
            }
        }

        protected override void CallDashAnimationEvent()
        {
            base.CallDashAnimationEvent();

            SpawnCharacterFX(CharacterFXTypes.DashIllusion);
        }

        protected void CallBlinkAnimationEvent()
        {
            if (Owner.blinkSystem != null)
            {
                // The blink starts only when TryBlink succeeds. Nearby enemies are detected before
                // StartBlink runs.
                if (Owner.blinkSystem.TryBlink())
                {
                    Owner.blinkSystem.DetectNearbyEnemy();
                    Owner.blinkSystem.StartBlink();
                }
            }
        }

        /// <summary>
        /// Takes the same steps as CallBlinkAnimationEvent.
        /// </summary>
        protected void CallForceBlinkAnimationEvent()
        {
            if (Owner.blinkSystem != null)
            {
                if (Owner.blinkSystem.TryBlink())
                {
                    Owner.blinkSystem.DetectNearbyEnemy();
                    Owner.blinkSystem.StartBlink();
                }
            }
        }

        /// <summary>
        /// Forwards the event's order value to DoDyingAttack. The event is ignored when there is no
        /// owner or attack system.
        /// </summary>
        protected void CallDyingAniamtionEvent(int order)
        {
            if (Owner != null && Owner.attackSystem != null)
            {
                Owner.attackSystem.DoDyingAttack(order);
            }
        }

        protected override void CallFlashAnimationEvent()
        {
            if (Owner.monsterFlashSystem != null)
            {
                // Flash starts only when TryFlash succeeds. Its cooldown starts later, when the
                // Flash state exits.
                if (Owner.monsterFlashSystem.TryFlash())
                {
                    Owner.monsterFlashSystem.StartFlash();
                }
            }
        }

        protected override void OnAnimatorSpawnStateEnter()
        {
            base.OnAnimatorSpawnStateEnter();

            // Puts Spawn in the playing set, which makes the Try gates refuse while the spawn
            // animation runs.
            AddPlayingAnimation(PlayingAnimationStates.Spawn);
        }

        protected override void OnAnimatorSpawnStateExit()
        {
            base.OnAnimatorSpawnStateExit();

            // The countdown begins only after the spawn animation has finished.
            if (Owner.countdownSystem != null)
            {
                Owner.countdownSystem.StartCountdown();
            }
        }

        protected override void OnAnimatorDashStateExit()
        {
            base.OnAnimatorDashStateExit();

            // Ends the dash attack. The pattern step advances later, when the DashEnd state exits.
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

        protected override void OnAnimatorFlashStateExit()
        {
            base.OnAnimatorFlashStateExit();

            if (Owner.monsterFlashSystem != null)
            {
                // The cooldown starts before the pattern moves on, so the next step already sees
                // the flash cooling down.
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

        protected override void OnAnimatorReloadStateExit()
        {
            base.OnAnimatorReloadStateExit();

            ProcessNextStep();
        }

        public override bool TryTurn()
        {
            // Turning is always allowed when turn animations are off. Otherwise it is allowed only
            // while nothing is playing.
            return (!UseTurnAnimation || !CheckPlayingAllAnimations());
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

        /// <summary>
        /// Both the base check and the DamageAnimation buff block must pass. Either one can veto
        /// the damage reaction.
        /// </summary>
        public override bool TryDamage()
        {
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

        /// <summary>
        /// Does not call the base. It clears only the Dash and SubWeapon entries and leaves the
        /// other playing states in place.
        /// </summary>
        public override void AnimatorDespawn()
        {
            RemovePlayingAnimation(PlayingAnimationStates.Dash);
            RemovePlayingAnimation(PlayingAnimationStates.SubWeapon);
        }

        public override void PlayAnimation(string stateName)
        {
            base.PlayAnimation(stateName);
        }

        public override void UpdateAnimatorTriggerParameter(string triggerName)
        {
            base.UpdateAnimatorTriggerParameter(triggerName);

            // Skipping "Die" keeps the trigger that was active before death.
            if (!triggerName.Equals("Die"))
            {
                LastTriggerName = triggerName;
            }
        }

        public override void AnimationSpawn()
        {
            UpdateAnimatorTriggerParameter("Spawn");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Spawn))
            {
                AddPlayingAnimation(PlayingAnimationStates.Spawn);
            }
        }

        /// <summary>
        /// Chooses the death trigger by priority. A Dying attack animation is used first, then
        /// CustomDieAnimationName, then "Die".
        /// </summary>
        public override void AnimationDie()
        {
            ResetAnimatorSpeed();

            if (attackAnimationNames.ContainsKey(CharacterAttackTypes.Dying))
            {
                UpdateAnimatorTriggerParameter(attackAnimationNames[CharacterAttackTypes.Dying]);
            }
            else
            {
                if (UseCustomDieAnimation)
                {
                    UpdateAnimatorTriggerParameter(CustomDieAnimationName);
                }
                else
                {
                    UpdateAnimatorTriggerParameter("Die");
                }
            }

            // The died flag is set one frame after the death trigger has been sent.
            CoroutineNextFrame(() =>
            {
                UpdateDied(true);
            });

            if (FXController != null)
            {
                FXController.SpawnFXWithFacing(CharacterFXTypes.Die, Owner.FacingRightOfDieFX);
            }

            if (!CheckPlayingAnimation(PlayingAnimationStates.Die))
            {
                AddPlayingAnimation(PlayingAnimationStates.Die);
            }
        }

        /// <summary>
        /// Works like AnimationDie, but it never uses the Dying attack name and never sets the died
        /// flag.
        /// </summary>
        public override void AnimationSuicide()
        {
            ResetAnimatorSpeed();

            if (UseCustomDieAnimation)
            {
                UpdateAnimatorTriggerParameter(CustomDieAnimationName);
            }
            else
            {
                UpdateAnimatorTriggerParameter("Suicide");
            }

            if (FXController != null)
            {
                FXController.SpawnFXWithFacing(CharacterFXTypes.Die, Owner.FacingRightOfDieFX);
            }

            if (!CheckPlayingAnimation(PlayingAnimationStates.Suicide))
            {
                AddPlayingAnimation(PlayingAnimationStates.Suicide);
            }
        }

        public override void AnimationRevive()
        {
            UpdateAnimatorTriggerParameter("Revive");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Revive))
            {
                AddPlayingAnimation(PlayingAnimationStates.Revive);
            }
        }

        public override void AnimationTurn()
        {
            // When turn animations are off, nothing is triggered or registered.
            if (UseTurnAnimation)
            {
                UpdateAnimatorTriggerParameter("Turn");

                if (!CheckPlayingAnimation(PlayingAnimationStates.Turn))
                {
                    AddPlayingAnimation(PlayingAnimationStates.Turn);
                }
            }
        }

        public override void AnimationBlink()
        {
            UpdateAnimatorTriggerParameter("Blink");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Blink))
            {
                AddPlayingAnimation(PlayingAnimationStates.Blink);
            }
        }

        public override void AnimationDefence()
        {
            UpdateAnimatorTriggerParameter("Defence");

            if (!CheckPlayingAnimation(PlayingAnimationStates.Defence))
            {
                AddPlayingAnimation(PlayingAnimationStates.Defence);
            }
        }

        public override void AnimationDamage()
        {
            // A permitted hit clears every playing animation and resets the parameters before the
            // Damage trigger, so it interrupts whatever was running.
            if (TryDamage())
            {
                ClearPlayingAnimation();
                ResetAnimatorParameters();
                UpdateAnimatorTriggerParameter("Damage");

                if (!CheckPlayingAnimation(PlayingAnimationStates.Damage))
                {
                    AddPlayingAnimation(PlayingAnimationStates.Damage);
                }
            }

            // Runs even when the damage reaction was refused, so the Core parameter always follows
            // the current buffs.
            RefreshDamageCoreParameter();
        }

        public override void AnimationAttack(int order)
        {
            // With attack direction on, the passed order is replaced by a band computed from the
            // angle to the target. With no target, nothing is triggered at all.
            if (UseAttackDirection)
            {
                if (Owner.TargetVital != null)
                {
                    float angle = AngleEx.ToAngle((Vector2)(Owner.TargetVital.position - Owner.position));
                    const float upAngle = 270;
                    const float downAngle = 90;
                    const float range = 20;

                    // Angles inside 70–110 or 250–290 (exclusive) give 0. Angles at or above 290,
                    // or at or below 70, give 1. Angles from 110 to 250 give 2. For example, 100
                    // gives 0, 45 gives 1, 180 gives 2 and exactly 70 gives 1.
                    if (angle > downAngle - range && angle < downAngle + range)
                    {
                        order = 0;
                    }
                    else if (angle > upAngle - range && angle < upAngle + range)
                    {
                        order = 0;
                    }
                    else if (angle >= upAngle + range || angle <= downAngle - range)
                    {
                        order = 1;
                    }
                    else
                    {
                        order = 2;
                    }

                    UpdateAnimatorTriggerParameter("Attack");
                    UpdateAnimatorAttackDirectionParameter(order);
                    UpdateAnimatorAttackOrderParameter(order);
                }
            }
            else
            {
                UpdateAnimatorTriggerParameter("Attack");
                UpdateAnimatorAttackOrderParameter(order);
            }
        }

        public override void AnimationDash()
        {
            UpdateAnimatorTriggerParameter("Dash");
        }

        public override void AnimationFlash()
        {
            // Only registers the Flash state and sets no trigger. Nothing happens when flash
            // animations are off.
            if (UseFlashAnimation)
            {
                if (!CheckPlayingAnimation(PlayingAnimationStates.Flash))
                {
                    AddPlayingAnimation(PlayingAnimationStates.Flash);
                }
            }
        }

        public override void AnimationJump()
        {
            if (FXController != null)
            {
                FXController.SpawnFX(CharacterFXTypes.Jump);
            }

            // Registers ForceJump without setting a trigger. It is added even if it is already
            // present.
            AddPlayingAnimation(PlayingAnimationStates.ForceJump);
        }

        public override void AnimationChase()
        {
            // Only sets the flag to true. No method here sets Chase or Kiting back to false.
            UpdateAnimatorParameter("Chase", true);
        }

        public void AnimationKiting()
        {
            UpdateAnimatorParameter("Kiting", true);
        }

        private void RefreshDamageCoreParameter()
        {
            // Core is 1 while the ElectricShock buff is present and 0 otherwise.
            if (Owner.buffSystem.ContainsKey(BuffNames.ElectricShock))
            {
                UpdateAnimatorParameter("Core", 1f);
            }
            else
            {
                UpdateAnimatorParameter("Core", 0f);
            }
        }

        protected void ProcessNextStep()
        {
            // Moves to the next step and then executes it. Nothing happens for monsters without a
            // pattern system.
            if (Owner.patternSystem != null)
            {
                Owner.patternSystem.NextStep();
                Owner.patternSystem.ProcessStep();
            }
        }
    }
}
