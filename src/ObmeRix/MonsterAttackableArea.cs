/*
 * Decides whether the owning character's current target is inside a hitmark's attack area and
 * within its allowed angle. The hitmark name comes from the parent AttackEntity in AutoSetting, or
 * from HitmarkNameString, which OnValidate converts. LoadHitmarkData must fill the hitmark data
 * clone before CheckTargetInArea, GetDistance or CheckAttackableAngle can use it.
 */
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 몬스터의 공격하기 가능한 범위를 표시하는 클래스입니다.
	/// </summary>
	public class MonsterAttackableArea : XBehaviour
	{
		// 에디터 설정돠는 정보

		public HitmarkNames HitmarkName;
		/// <summary>
		/// When set, OnValidate converts this string into HitmarkName, so the string takes priority
		/// over the enum. When it is empty, AutoSetting fills it from the enum.
		/// </summary>
		public string HitmarkNameString;

		// 스스로 찾는 정보

		public Character Owner;
		public AttackEntity Parent;
		/// <summary>
		/// Holds the angle from the last CheckAttackableAngle call, mirrored to measure from
		/// straight left when the owner faces left.
		/// </summary>
		public float AngleToTarget;

		private ObmeRix.Data.HitmarkAssetData data;


		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
			Parent = this.FindFirstParentCompnent<AttackEntity>();
		}

		public override void AutoSetting()
		{
			// Parent must already have been found by AutoGetComponents; HitmarkName is always
			// overwritten from it.
			HitmarkName = Parent.HitmarkName;

			if (string.IsNullOrEmpty(HitmarkNameString))
			{
				if (HitmarkName != HitmarkNames.None)
				{
					HitmarkNameString = HitmarkName.ToString();
				}
			}
		}

		public override void AutoNaming()
		{
		}

		private void OnValidate()
		{
			if (!string.IsNullOrEmpty(HitmarkNameString))
			{
				// A string that converts to None is logged as an error, and HitmarkName is left
				// unchanged.
				HitmarkNames convertHitmark = EnumConverter.ConvertToHitmark(HitmarkNameString);
				if (convertHitmark != HitmarkNames.None)
				{
					if (HitmarkName != convertHitmark)
					{
						HitmarkName = convertHitmark;
					}
				}
				else
				{
					Log.Error("converted hitmark is none. {0}", this.GetHierarchyPath());
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}

			if (Parent == null)
			{
				Parent = this.FindFirstParentCompnent<AttackEntity>();
			}
		}

		public bool LoadHitmarkData()
		{
			if (HitmarkName != HitmarkNames.None)
			{
				// Returns false without clearing earlier data when the name is None or no data is
				// found.
				data = ObmeRix.Data.AssetManager.FindHitmarkDataClone(HitmarkName);

				if (data != null)
				{
					return true;
				}
			}

			return false;
		}

		public bool CheckTargetInArea()
		{
			if (Owner == null)
			{
				return false;
			}

			if (Owner.TargetVital == null)
			{
				return false;
			}

			// Only Circle and Box area types are tested. Any other type logs an error and counts
			// as out of range.
			if (data != null && data.Name != HitmarkNames.None)
			{
				if (data.AttackableAreaType == HitmarkAreaTypes.Circle)
				{
					return FindInArea(data.AttackableCircleSize);
				}
				else if (data.AttackableAreaType == HitmarkAreaTypes.Box)
				{
					return FindInArea(data.AttackableBoxSize);
				}
				else
				{
					Log.Error("공격 가능 영역이 설정되어있지 않습니다. {0}", HitmarkName.ToLogString());
				}
			}
			else
			{
				Log.Error("Attackable Area의 히트마크가 설정되어있지않습니다. {0}", HitmarkName.ToLogString());
			}

			return false;
		}

		public bool FindInArea(Vector2 boxSize)
		{
			return Owner.TargetVital.CheckColliderInArea(position, boxSize);
		}

		public bool FindInArea(float radius)
		{
			return Owner.TargetVital.CheckColliderInArea(transform.position, radius);
		}

		public float GetDistance()
		{
			if (data.AreaType == HitmarkAreaTypes.Box)
			{
				// A box reports its diagonal length, so a 3 by 4 box gives 5.
				return data.AttackableBoxSize.magnitude;
			}
			else if (data.AreaType == HitmarkAreaTypes.Circle)
			{
				return data.AttackableCircleSize;
			}
			else
			{
				return 0f;
			}
		}

		public bool CheckAttackableAngle()
		{
			// An angle of zero means there is no angle limit, so the target passes from any
			// direction.
			if (Mathf.Approximately(0f, data.AttackableAngle))
			{
				return true;
			}

			if (Owner == null)
			{
				return false;
			}

			if (Owner.TargetVital == null)
			{
				return false;
			}

			AngleToTarget = AngleEx.ToAngle(transform.position, Owner.TargetVital.transform.position);

			// Facing right, the test treats an angle of 0 as straight ahead and passes when the
			// absolute angle is under the limit.
			if (Owner.FacingRight)
			{
				if (Mathf.Abs(AngleToTarget) < data.AttackableAngle)
				{
					return true;
				}
			}
			else
			{
				// Facing left, the angle is mirrored to measure from straight left. For example,
				// -170 becomes 170 - 180 = -10, and 150 becomes 180 - 150 = 30.
				if (AngleToTarget < 0)
				{
					AngleToTarget = Mathf.Abs(AngleToTarget) - 180;

					if (Mathf.Abs(AngleToTarget) < data.AttackableAngle)
					{
						return true;
					}
				}
				else
				{
					AngleToTarget = 180 - AngleToTarget;
					if (Mathf.Abs(AngleToTarget) < data.AttackableAngle)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
