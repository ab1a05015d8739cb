/*
 * Carries out the current command for a summoned character. It first refreshes facing, updates
 * animator parameters and resets IsExecuted. Then, if the base step succeeds, it runs face, move,
 * blink, flash, dash, jump and attack in that order. Each step sets IsExecuted when it acts, but
 * dash, jump and attack set it to false first when they run, so their outcome replaces what
 * earlier steps reported. Flying summons differ in three ways: a movement block also clears their
 * vertical input, they can never jump, and they may attack while airborne.
 */
using UnityEngine;

namespace ObmeRix
{
    public class SummonCommandSystem : CommandSystem
    {
        protected SummonCharacter Summon
        {
            get
            {
                // Null if the owner is not a SummonCharacter. The IsFlying checks below
                // dereference it, so the owner must be one.
                return Owner as SummonCharacter;
            }
        }

        public override bool ExecuteCommand()
        {
            if (Owner.TryFlip())
            {
                Owner.RefreshFlip();
            }

            UpdateAnimatorParameters();
            // Reset before the steps so the return value reflects only this call.
            IsExecuted = false;

            if (base.ExecuteCommand())
            {
                ExecuteFace();
                ExecuteMove();
                ExecuteBlink();
                ExecuteFlash();

                if (CurrentCommand.dash)
                {
                    ExecuteDash();
                }

                ExecuteJump();

                if (CurrentCommand.attackDown)
                {
                    ExecuteAttack();
                }
            }

            return IsExecuted;
        }

        protected override void ExecuteMove()
        {
            // A movement block from the animator or from a Move buff zeroes horizontal input.
            // Vertical input is cleared only for flyers, so a grounded summon keeps its down input
            // for the down jump in ExecuteJump.
            if (Owner.characterAnimator != null)
            {
                if (!Owner.characterAnimator.TryMove())
                {
                    CurrentCommand.directionalX = 0.0f;

                    if (Summon.IsFlying)
                    {
                        CurrentCommand.directionalY = 0.0f;
                    }
                }
            }

            if (Owner.buffSystem != null)
            {
                if (Owner.buffSystem.IsBlocked(BuffState.Move))
                {
                    CurrentCommand.directionalX = 0.0f;

                    if (Summon.IsFlying)
                    {
                        CurrentCommand.directionalY = 0.0f;
                    }
                }
            }

            if (Owner.physicsController != null)
            {
                // IsExecuted is set only when the physics controller reports that the input was
                // applied.
                if (Owner.physicsController.SetDirectionalInput(CurrentCommand.directionalX, CurrentCommand.directionalY))
                {
                    IsExecuted = true;
                }
            }
        }

        protected void ExecuteBlink()
        {
            if (CurrentCommand.blink)
            {
                Owner.characterAnimator.AnimationBlink();
                IsExecuted = true;
            }
        }

        protected void ExecuteFlash()
        {
            if (CurrentCommand.flash)
            {
                // Flash is skipped while any force velocity is acting on the body.
                if (Owner.physicsController.CheckAppliedAnyForceVelocity())
                {
                    return;
                }

                Owner.characterAnimator.AnimationFlash();
                IsExecuted = true;
            }
        }

        protected void ExecuteFace()
        {
            if (CurrentCommand.face)
            {
                if (Owner.TryFlip())
                {
                    Owner.characterAnimator.AnimationTurn();

                    // With a target, facing is refreshed toward it after the turn animation
                    // starts.
                    if (Owner.TargetVital != null)
                    {
                        Owner.RefreshFlipWithTarget();
                    }

                    IsExecuted = true;
                }
            }
        }

        /// <summary>
        /// 대쉬
        /// </summary>
        protected override void ExecuteDash()
        {
            IsExecuted = false;

            if (Owner.ammoSystem != null)
            {
                // With an ammo system, the dash requires its reload check to pass. A true result
                // from CheckDashAttackCooldown means the dash is still cooling down.
                if (!Owner.ammoSystem.CheckUseReload(CharacterAttackTypes.DashAttack))
                {
                    return;
                }
            }

            if (Owner.attackSystem.CheckDashAttackCooldown())
            {
                return;
            }

            if (!Owner.characterAnimator.TryDash())
            {
                return;
            }

            Owner.characterAnimator.AnimationDash();
            // The dash applies its command buff and force at index 0 after the animation starts.
            ApplyCommandBuff(CharacterAttackTypes.DashAttack, 0);
            ApplyCommandFV(CharacterAttackTypes.DashAttack, 0);

            IsExecuted = true;
        }

        /// <summary>
        /// 점프
        /// </summary>
        protected override void ExecuteJump()
        {
            if (!CurrentCommand.jumpDown)
            {
                return;
            }

            // Reset only when jump was pressed, so other frames keep earlier steps' result.
            IsExecuted = false;

            // 기본점프
            if (Owner.buffSystem.IsBlocked(BuffState.Jump))
            {
                // 점프 상태 막기
                return;
            }

            if (!Owner.characterAnimator.TryJump())
            {
                // 점프 명령어를 쓸 수 없는 상태면 리턴
                return;
            }

            if (!Owner.collisionController.IsGrounded)
            {
                // 공중에서는 점프 불가능
                return;
            }

            if (Summon.IsFlying)
            {
                // 비행 상태에서는 점프 불가능
                return;
            }

            // Vertical input of zero or more means a normal jump. It uses an ability force jump
            // when one is available, with the ability's index driving the animator's attack order;
            // otherwise it falls back to a physics jump. Negative input means a down jump.
            if (CurrentCommand.directionalY >= 0.0f)
            {
                if (Owner.abilitySystem.TryForceJump())
                {
                    Owner.characterAnimator.UpdateAnimatorAttackOrderParameter(Owner.abilitySystem.ForceJump.Index);
                    Owner.characterAnimator.AnimationJump();
                }
                else
                {
                    Owner.physicsController.OnJumpInputDown();
                }
            }
            else
            {
                Owner.physicsController.OnJumpInputDown();
                Owner.characterAnimator.AnimationDownJump();
            }

            IsExecuted = true;
        }

        /// <summary>
        /// 공격
        /// </summary>
        protected override void ExecuteAttack()
        {
            IsExecuted = false;

            // A true result means the attack is still on cooldown.
            if (Owner.attackSystem.CheckAttackCooldown())
            {
                return;
            }

            // Only non-flying summons must be grounded to attack.
            if (!Summon.IsFlying)
            {
                if (!Owner.collisionController.IsGrounded)
                {
                    // 공중에서는 일반공격 불가능
                    return;
                }
            }

            if (Owner.ammoSystem != null)
            {
                // Ammo is checked only when the ammo system tracks normal attacks; otherwise
                // attacks need no ammo.
                if (Owner.ammoSystem.ContainsKey(CharacterAttackTypes.Attack))
                {
                    if (!Owner.ammoSystem.TryUseFireWithAmmo(CharacterAttackTypes.Attack))
                    {
                        return;
                    }
                }
            }

            if (!Owner.characterAnimator.TryAttack())
            {
                return;
            }

            // The animation uses the weapon's current attack order.
            Owner.characterAnimator.AnimationAttack(Owner.attackSystem.WeaponAttackOrder.current);
            ForceRefreshFlip();
            ApplyCommandBuff(CharacterAttackTypes.Attack, 0);
            ApplyCommandFV(CharacterAttackTypes.Attack, 0);

            // The press is consumed only after a successful attack; on any early return attackDown
            // stays set.
            CurrentCommand.attackDown = false;
            IsExecuted = true;
        }
    }
}
