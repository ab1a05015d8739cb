/*
 * Teleports a monster to points from the position group chosen by FlashOrder.current, after that
 * slot's delay in FlashInfos. PositionGroups and FlashInfos share this index, and AutoSetting
 * sizes FlashInfos to match PositionGroups. Callers check TryFlash, then call StartFlash and
 * StartFlashCooldown separately. The Set methods move the shared slot.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 몬스터 점멸 패턴을 구현한 시스템입니다.
	/// 에디터에서 PositionGroups에 이동할 위치들을 설정해두면 
	/// 설정 순서대로 정해진 위치로 순간이동 합니다.
	/// </summary>
	public class MonsterFlashSystem : XBehaviour
	{
		public MonsterCharacter Owner;
		public PositionGroup[] PositionGroups;
		public XFlashByPattern[] FlashInfos;
		public Order FlashOrder;

		/// <summary>
		/// True only while ProcessFlashCooldown is waiting; TryFlash refuses while it is set.
		/// </summary>
		private bool m_isCooldownFlash;


		public PositionGroup CurrentPositionGroup
		{
			get
			{
				// An order past the end of the array yields null rather than an index error.
				if (PositionGroups != null && PositionGroups.Length > FlashOrder.current)
				{
					return PositionGroups[FlashOrder.current];
				}

				return null;
			}
		}

		public XFlashByPattern CurrentFlashInfo
		{
			get
			{
				if (FlashInfos != null && FlashInfos.Length > FlashOrder.current)
				{
					return FlashInfos[FlashOrder.current];
				}

				return null;
			}
		}

		public override void AutoSetting()
		{
			if (PositionGroups == null || PositionGroups.Length == 0)
			{
				return;
			}

			// Allocating a new array replaces any entries set before, keeping its length equal to
			// PositionGroups.
			FlashInfos = new XFlashByPattern[PositionGroups.Length];

			if (FlashOrder == null)
			{
				FlashOrder = new Order();
			}

			// The max is the last valid index, so three groups give a max of 2.
			FlashOrder.SetMax(PositionGroups.Length - 1);
		}

		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<MonsterCharacter>();
		}

		private Vector3 GetTargetPosition(int index)
		{
			if (CurrentPositionGroup == null)
			{
				return position;
			}

			Vector3 foundPosition = CurrentPositionGroup.FindPositionAt(index);
			// A local point is an offset from the current position: at (5,0), an offset of (2,1)
			// gives (7,1). A zero world point means the monster stays where it is.
			if (CurrentPositionGroup.UseLocalPosition)
			{
				return position + foundPosition;
			}
			else
			{
				if (!foundPosition.IsZero())
				{
					return foundPosition;
				}
			}

			return position;
		}

		private bool GetFacingRight(int index)
		{
			if (CurrentPositionGroup != null)
			{
				if (CurrentPositionGroup.UseReservedScale)
				{
					CurrentPositionGroup.GetScale(index);
				}
			}

			return Owner.FacingRight;
		}

		public bool TryFlash()
		{
			if (CurrentPositionGroup == null)
			{
				return false;
			}

			if (CurrentPositionGroup.Length == 0)
			{
				return false;
			}

			if (m_isCooldownFlash)
			{
				return false;
			}

			return true;
		}

		public void StartFlash()
		{
			if (CurrentPositionGroup == null)
			{
				Log.Error("{0}, 현재 위치 그룹이 설정되지 않았습니다. 순간이동을 할 수 없습니다.", Owner.Name.ToLogString());
				return;
			}

			Vector3 targetPosition;
			bool targetFacingRight;

			// In shuffle mode, points are drawn from a deck that is reshuffled once it is empty,
			// and facing follows the sign of the point's x scale. Otherwise the monster goes to
			// point 0 and keeps its current facing.
			if (CurrentPositionGroup.UseShuffle)
			{
				if (CurrentPositionGroup.DeckCount == 0)
				{
					CurrentPositionGroup.Shuffle();
				}

				Transform foundTransform = CurrentPositionGroup.PickPoint();
				targetPosition = foundTransform.position;
				targetFacingRight = foundTransform.localScale.x > 0;
			}
			else
			{
				targetPosition = CurrentPositionGroup.GetPoint(0);
				targetFacingRight = Owner.FacingRight;
			}

			StartXCoroutine(ProcessFlash(targetPosition, targetFacingRight));
		}

		private IEnumerator ProcessFlash(Vector3 targetPosition, bool facingRight)
		{
			// A zero delay schedules no wait before the move.
			if (!Mathf.Approximately(0f, CurrentFlashInfo.DelayTime))
			{
				yield return new WaitForSeconds(CurrentFlashInfo.DelayTime);
			}

			Owner.position = targetPosition;
			Owner.ForceSetFlip(facingRight);
		}

		public void StartFlashCooldown()
		{
			// A zero cooldown never sets the flag, so another flash is allowed immediately.
			if (!Mathf.Approximately(0f, CurrentFlashInfo.CooldownTime))
			{
				StartXCoroutine(ProcessFlashCooldown());
			}
		}

		private IEnumerator ProcessFlashCooldown()
		{
			m_isCooldownFlash = true;

			// The cooldown counts from when StartFlashCooldown is called, separately from the
			// flash delay.
			yield return new WaitForSeconds(CurrentFlashInfo.CooldownTime);

			m_isCooldownFlash = false;
		}

		/// <summary>
		/// These methods move the slot that selects both the position group and the flash info.
		/// </summary>
		public void SetFirstOrder()
		{
			FlashOrder.First();
		}

		public void SetLastOrder()
		{
			FlashOrder.Last();
		}

		public void SetCurrentOrder(int order)
		{
			FlashOrder.Set(order);
		}

		public void SetMaxOrder(int order)
		{
			FlashOrder.SetMax(order);
		}
	}
}
