/*
 * Feeds the Owner's physics velocity into the animator's SpeedX and SpeedY floats. It also moves
 * the Owner's renderer to the PlayerFront sorting layer while the barrier animator state is
 * active, and back to PlayerBehind when it ends.
 */
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 드론의 속도 파라미터와 정렬 레이어를 갱신합니다.
	/// </summary>
	public class DroneAnimator : CharacterAnimator
	{
		public override void UpdatePhysicsAnimatorParameters()
		{
			// Any missing reference ends the update without writing, so the animator keeps
			// whatever speed values it last received.
			if (Animator == null)
			{
				return;
			}

			if (Owner == null)
			{
				return;
			}

			if (Owner.physicsController == null)
			{
				return;
			}

			Animator.UpdateAnimatorFloatIfExists("SpeedX", Owner.physicsController.Velocity.x);
			Animator.UpdateAnimatorFloatIfExists("SpeedY", Owner.physicsController.Velocity.y);
		}

		protected override void OnAnimatorBarrierStateEnter()
		{
			base.OnAnimatorBarrierStateEnter();

			if (Owner != null)
			{
				Owner.characterRenderer.SetSortingLayer(GameSortingLayers.PlayerFront.ToString());
			}
		}

		protected override void OnAnimatorBarrierStateExit()
		{
			base.OnAnimatorBarrierStateExit();

			if (Owner != null)
			{
				// PlayerBehind is the same layer DroneRenderer sets in OnInit, so leaving the
				// barrier state restores the drone's starting layer.
				Owner.characterRenderer.SetSortingLayer(GameSortingLayers.PlayerBehind.ToString());
			}
		}
	}
}
