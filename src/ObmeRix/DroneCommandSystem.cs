/*
 * Runs drone commands from FixedUpdate while UseUpdateCommand is on: each physics step moves the
 * drone, tries an attack and refreshes facing, reusing whatever command sits in CurrentCommand
 * until a new one is added. Jumping does nothing for drones.
 */
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 드론 캐릭터의 명령을 수행하는 시스템
	/// </summary>
	public class DroneCommandSystem : CommandSystem
	{
		public bool UseUpdateCommand;
		private Coroutine _commandExecutor;

		protected DroneCharacter Drone { get { return Owner as DroneCharacter; } }

		private void FixedUpdate()
		{
			if (UseUpdateCommand)
			{
				ExecuteCommand();
				if (Owner != null)
				{
					Owner.RefreshFlip();
				}
			}
		}

		public override bool ExecuteCommand()
		{
			IsExecuted = false;

			if (base.ExecuteCommand())
			{
				ExecuteMove();
				ExecuteAttack();
			}

			return IsExecuted;
		}

		protected override void ExecuteMove()
		{
			// Blocked movement always zeroes X but zeroes Y only while flying; e.g. input (0.7,
			// -1) on a grounded drone becomes (0, -1).
			if (Owner.characterAnimator != null && Owner.characterAnimator.TryMove() == false)
			{
				CurrentCommand.directionalX = 0;
				if (Drone.IsFlying)
				{
					CurrentCommand.directionalY = 0;
				}
			}

			if (Owner.buffSystem != null && Owner.buffSystem.IsBlocked(BuffState.Move))
			{
				CurrentCommand.directionalX = 0;
				if (Drone.IsFlying)
				{
					CurrentCommand.directionalY = 0;
				}
			}

			if (Owner.physicsController != null)
			{
				// Input goes straight to the physics controller, whereas the monster and player
				// systems pass it through Owner.SetDirectionalInput.
				Owner.physicsController.SetDirectionalInput(CurrentCommand.directionalX, CurrentCommand.directionalY);
			}
		}

		protected override void ExecuteJump()
		{
			// Drone is not jumping
		}

		/// <summary>
		/// 공격을 실행합니다.
		/// </summary>
		protected override void ExecuteAttack()
		{            
			if (CurrentCommand.attackDown == false)
			{
				return;
			}
			if (Owner.attackSystem.CheckAttackCooldown())
			{
				return;
			}
			if (Owner.characterAnimator.TryAttack() == false)
			{
				return;
			}
			if (Drone.IsFlying == false && Owner.collisionController.IsGrounded == false)
			{
				return;
			}

			Owner.characterAnimator.AnimationAttack(Owner.attackSystem.WeaponAttackOrder.current);
			// Clears the press so later FixedUpdate steps, which keep reusing this command, do not
			// start the attack again.
			CurrentCommand.attackDown = false;
		}
	}
}
