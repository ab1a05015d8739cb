/*
 * Shared base for per-frame character command handling: a subclass receives a CommandInfo into
 * CurrentCommand, then ExecuteCommand runs its move, jump and attack steps against the Owner
 * character's animator, physics, buff and attack systems. The base ExecuteCommand only reports
 * whether Owner is alive, and overrides gate their action steps on that result. CurrentCommand is
 * shared state that the Execute steps read and sometimes rewrite, for example zeroing blocked
 * direction input or clearing attackDown. The reset methods put the command, the animator and the
 * owner's movement input back to rest.
 */
using UnityEngine;

namespace ObmeRix
{
	public abstract class CommandSystem : XBehaviour
	{
		public Character Owner;
		public CommandInfo CurrentCommand;
		/// <summary>
		/// Set by subclasses during ExecuteCommand to report whether an action took effect; each
		/// subclass clears it before its steps run.
		/// </summary>
		public bool IsExecuted;

		protected abstract void ExecuteMove();  // 이동 명령 

		protected abstract void ExecuteJump();  // 점프 명령 

		protected abstract void ExecuteAttack();    // 공격 명령 

		//============================================================================

		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
		}

		public override void AutoNaming()
		{
		}

		protected override void OnInit()
		{
			base.OnInit();

			// Starts from a fresh command so ResetCommand and the Execute steps have something to
			// read before any input arrives.
			CurrentCommand = new CommandInfo();

			// Covers the case where AutoGetComponents did not run or found no Character parent;
			// Owner is read without null checks in many places below.
			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}
		}

		/// <summary>
		/// CurrentCommand를 원상 복귀 시키기
		/// </summary>
		public virtual void ResetCommand()
		{
			// Skips the animator and movement reset while the command reports no change, so idle
			// frames do not keep resetting animator parameters.
			if (CurrentCommand.isChanged)
			{
				ForceResetCommand();
			}
		}

		protected void ResetHold()
		{
			// Clears the hold on the input side as well as in CurrentCommand; the player system
			// pulls a new command from InputManager every frame, so clearing only one side could
			// bring the old hold back.
			if (InputManager.InputSystem != null)
			{
				InputManager.InputSystem.ResetCharacterHoldValue();
			}
			CurrentCommand.ResetHold();
		}

		protected void ResetCharge()
		{
			if (Owner.chargeSystem != null)
			{
				Owner.chargeSystem.ResetCharge();
			}
		}

		/// <summary>
		/// CurrentCommand를 원상 복귀 시키기
		/// </summary>
		public void ForceResetCommand()
		{
			CurrentCommand.Reset();
			if (Owner.characterAnimator != null)
			{
				Owner.characterAnimator.ResetAnimatorParameters();
				Owner.characterAnimator.ResetPhysicsAnimatorParameters();
			}
			// Zeroes the character's own movement input, which is separate from the direction
			// fields of CurrentCommand written by SetDirectionalInput below.
			Owner.SetDirectionalInput(0, 0);
		}

		///<summary>
		/// 현재 프레임에서 실행할 명령을 가져온다.
		/// </summary>
		public virtual void AddCurrentCommandInfo(CommandInfo commandInfo)
		{
			// A dead owner takes no new input: the current command is reset and the incoming one
			// is dropped.
			if (Owner.MyVital.CheckDied())
			{
				ResetCommand();
				return;
			}

			// Stores commandInfo.Clone() rather than the argument, because Execute steps mutate
			// CurrentCommand, for example setting attackDown to false.
			CurrentCommand = commandInfo.Clone();
		}

		public virtual bool ExecuteCommand()
		{
			// Overrides call this and skip their action steps when it returns false.
			if (Owner.MyVital.CheckDied())
			{
				return false;
			}
			return true;
		}

		protected virtual void ExecuteDash()
		{
			if (CurrentCommand.dash == false)
			{
				return;
			}

			// With no animator the dash is not gated at all, and only the attack combo is reset.
			if (Owner != null)
			{
				if (Owner.characterAnimator != null)
				{
					if (Owner.characterAnimator.TryDash() == false)
					{
						return;
					}
					Owner.characterAnimator.AnimationDash();
				}
				Owner.ResetAttackOrder();
			}
		}

		public void UpdateAnimatorParameters()
		{
			if (Owner != null && Owner.characterAnimator != null)
			{
				Owner.characterAnimator.UpdateAnimatorParameters(CurrentCommand);
			}
		}

		public void SetDirectionalInput(Vector2 newDirectionalInput)
		{
			CurrentCommand.directionalX = newDirectionalInput.x;
			CurrentCommand.directionalY = newDirectionalInput.y;
		}

		public void SetDirectionalInput(float x, float y)
		{
			CurrentCommand.directionalX = x;
			CurrentCommand.directionalY = y;
		}

		/// <summary>
		/// 캐릭터 방향을 강제로 변경하고, 적용한 경우 true를 리턴합니다.
		/// </summary>
		protected bool ForceRefreshFlip()
		{
			// Example: directionalX 0.4 forces flip true, -0.4 forces false, and exactly 0 leaves
			// facing alone and returns false so callers do not lock facing.
			if (CurrentCommand.directionalX > 0)
			{
				Owner.ForceSetFlip(true);
				return true;
			}
			else if (CurrentCommand.directionalX < 0)
			{
				Owner.ForceSetFlip(false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 가젯의 명령 버프를 적용합니다.
		/// </summary>
		protected void ApplyCommandBuff(CharacterAttackTypes attackType, int order = 0)
		{
			// Looks up the attack entity for this type and combo order; when none exists the buff
			// is skipped.
			AttackEntity attack = Owner.attackSystem.GetAttackEntity(attackType, order);
			if (attack != null)
			{
				attack.ApplyCommandBuff();
			}
		}

		protected void ApplyCommandFV(CharacterAttackTypes attackType, int order = 0)
		{
			// Same lookup as ApplyCommandBuff, applying the entity's command force velocity
			// instead.
			AttackEntity attack = Owner.attackSystem.GetAttackEntity(attackType, order);
			if (attack != null)
			{
				attack.ApplyCommandFV();
			}
		}
	}
}
