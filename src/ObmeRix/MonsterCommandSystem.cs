/*
 * Executes monster commands in a fixed order: facing and animator parameters are refreshed first,
 * then, if the monster is alive, turning, movement, blink, flash, dash, jump and attack. Each step
 * checks animator and buff gates before playing its animation, and the returned IsExecuted tells
 * the caller whether an action started. Flying monsters keep vertical movement input, never jump,
 * and skip the grounded check for attacks.
 */
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 몬스터 캐릭터의 명령을 수행하는 시스템
	/// </summary>
	public class MonsterCommandSystem : CommandSystem
	{
		protected MonsterCharacter Monster { get { return Owner as MonsterCharacter; } }

		public override bool ExecuteCommand()
		{
			// Facing and animator parameters update even for a dead owner, because the base alive
			// check comes after them.
			if (Owner.TryFlip())
			{
				Owner.RefreshFlip();
			}
			UpdateAnimatorParameters();

			IsExecuted = false;

			// Dash, jump and attack clear IsExecuted when they run, so when any of them runs the
			// result reflects the last one; face, move, blink and flash only ever set it.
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

		/// <summary>
		/// 이동 명령을 수행합니다.
		/// </summary>
		protected override void ExecuteMove()
		{
			// As with drones, blocked movement zeroes X, and Y only while flying, so ground
			// monsters keep their vertical input.
			if (Owner.characterAnimator != null && Owner.characterAnimator.TryMove() == false)
			{
				CurrentCommand.directionalX = 0;
				if (Monster.IsFlying)
				{
					CurrentCommand.directionalY = 0;
				}
			}

			if (Owner.buffSystem != null && Owner.buffSystem.IsBlocked(BuffState.Move))
			{
				CurrentCommand.directionalX = 0;
				if (Monster.IsFlying)
				{
					CurrentCommand.directionalY = 0;
				}
			}

			// Owner reports whether the input was applied; only then does the move count as
			// executed.
			if (Owner.SetDirectionalInput(CurrentCommand.directionalX, CurrentCommand.directionalY))
			{
				IsExecuted = true;
			}
		}

		protected void ExecuteBlink()
		{
			if (CurrentCommand.blink)
			{
				if (Owner.characterAnimator.TryBlink() == false)
				{
					return;
				}
				Owner.characterAnimator.AnimationBlink();
				IsExecuted = true;
			}
		}

		protected void ExecuteFlash()
		{
			if (CurrentCommand.flash)
			{
				if (Owner.characterAnimator.TryFlash() == false)
				{
					return;
				}
				// Flash plays only when no force velocity is acting on the owner, so it does not
				// start while another forced movement is active.
				if (Owner.CheckAppliedAnyForceVelocity() == false)
				{
					Owner.characterAnimator.AnimationFlash();
					IsExecuted = true;
				}
			}
		}

		protected void ExecuteFace()
		{
			// Turning needs both the face flag and Owner.TryFlip; when there is a target, facing
			// is then re-aimed at it after the turn animation starts.
			if (CurrentCommand.face && Owner.TryFlip())
			{
				Owner.characterAnimator.AnimationTurn();
				if (Owner.TargetVital != null)
				{
					Owner.RefreshFlipWithTarget();
				}
				IsExecuted = true;
			}
		}

		protected override void ExecuteDash()
		{
			IsExecuted = false;
			if (Owner.characterAnimator.TryDash() == false)
			{
				return;
			}

			// A monster with an ammo system dashes only when the dash-attack reload check passes;
			// without one the check is skipped.
			if (Owner.ammoSystem != null && Owner.ammoSystem.CheckUseReload(CharacterAttackTypes.DashAttack) == false)
			{
				return;
			}

			Owner.characterAnimator.AnimationDash();
			// The buff uses the current dash-attack combo order, while the force velocity always
			// uses order 0.
			ApplyCommandBuff(CharacterAttackTypes.DashAttack, Owner.attackSystem.DashAttackOrder.current);
			ApplyCommandFV(CharacterAttackTypes.DashAttack, 0);
			IsExecuted = true;
		}

		/// <summary>
		/// 점프 명령을 수행합니다.
		/// </summary>
		protected override void ExecuteJump()
		{
			if (CurrentCommand.jumpDown == false)
			{
				return;
			}

			IsExecuted = false;
			if (Owner.buffSystem.IsBlocked(BuffState.Jump))
			{
				return;
			}
			if (Owner.characterAnimator.TryJump() == false)
			{
				return;
			}
			if (Owner.collisionController.IsGrounded == false)
			{
				return;
			}
			if (Monster.IsFlying)
			{
				return;
			}
			// Up or neutral input prefers the ability's force jump, which sets the attack-order
			// animator parameter to the ability index before jumping, else a normal jump; down
			// input (directionalY below 0) gives a down jump.
			if (CurrentCommand.directionalY >= 0)
			{
				if (Owner.abilitySystem.TryForceJump())
				{
					Owner.characterAnimator.UpdateAnimatorAttackOrderParameter(Owner.abilitySystem.ForceJump.Index);
					Owner.characterAnimator.AnimationJump();
				}
				else
				{
					Owner.OnJumpInputDown();
				}
			}
			else
			{
				Owner.OnJumpInputDown();
				Owner.characterAnimator.AnimationDownJump();
			}
			IsExecuted = true;
		}

		/// <summary>
		/// 공격을 실행합니다.
		/// </summary>
		protected override void ExecuteAttack()
		{
			IsExecuted = false;

			if (Owner.attackSystem.CheckAttackCooldown())
			{
				return;
			}
			// Ground monsters must be grounded to attack; flying ones may attack anywhere.
			if (Monster.IsFlying == false && Owner.collisionController.IsGrounded == false)
			{
				return;
			}

			// Ammo is used only when the ammo system has an entry for Attack, and this happens
			// before the animator check below.
			if (Owner.ammoSystem != null && Owner.ammoSystem.ContainsKey(CharacterAttackTypes.Attack))
			{
				if (Owner.ammoSystem.TryUseFireWithAmmo(CharacterAttackTypes.Attack) == false)
				{
					return;
				}
			}

			if (Owner.characterAnimator.TryAttack() == false)
			{
				return;
			}

			Owner.characterAnimator.AnimationAttack(Owner.attackSystem.WeaponAttackOrder.current);
			// Faces the input direction once the attack animation starts; with no horizontal input
			// facing is left as is.
			ForceRefreshFlip();

			ApplyCommandBuff(CharacterAttackTypes.Attack, Owner.attackSystem.WeaponAttackOrder.current);
			ApplyCommandFV(CharacterAttackTypes.Attack, 0);

			// Clears the press so a repeated ExecuteCommand on the same command does not attack
			// twice.
			CurrentCommand.attackDown = false;
			IsExecuted = true;
		}
	}
}
