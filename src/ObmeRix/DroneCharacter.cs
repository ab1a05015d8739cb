/*
 * A drone that faces its living target, or else its Owner, and follows the Owner's DronePoint
 * through its physics controller. SetPlayerAsOwner runs the same SetOwner path with the player
 * character and then registers the drone with that owner's drone system.
 */
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 드론 캐릭터입니다.
	/// 주인을 따라다니며 대상을 바라봅니다.
	/// </summary>
	public class DroneCharacter : Character
	{
		public Character Owner;

		public override CharacterTypes Type { get { return CharacterTypes.Drone; } }

		public override void RefreshFlip()
		{
			// A dead target is skipped and control falls through to face the Owner. ForceSetFlip
			// gets true when the object being faced lies to the right.
			if (TargetVital != null)
			{
				if (!TargetVital.CheckDied())
				{
					ForceSetFlip((TargetVital.position.x > position.x));
					return;
				}
			}

			if (Owner != null)
			{
				ForceSetFlip((Owner.position.x > position.x));
			}
		}

		public override void SetPlayerAsOwner()
		{
			SetOwner(CharacterManager.playerCharacter);

			if (Owner != null)
			{
				if (Owner.droneSystem != null)
				{
					Owner.droneSystem.CallMyDrone(this);
				}
			}
		}

		public override void SetOwner(Character owner)
		{
			// A null owner is ignored, so the previous Owner and follow target stay in place.
			if (owner != null)
			{
				Owner = owner;
				SetTargetToFollow(Owner.DronePoint);
			}
		}

		private void SetTargetToFollow(Transform following)
		{
			if (physicsController != null)
			{
				physicsController.SetTargetToFollow(following);
			}
		}
	}
}
