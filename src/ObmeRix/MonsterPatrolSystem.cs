/*
 * Picks random patrol targets for a monster and turns them into movement commands. Ground monsters
 * raycast down onto layer 8 and pick a point left or right along the ground they stand on. Flying
 * monsters pick a point in a box around themselves, capped below a map height. Each DoPatrol call
 * steers toward TargetPosition. Once the target is within 1 unit or the way is blocked,
 * ResetValues clears it and restarts the cooldown that TryPatrol checks. A zero TargetPosition
 * means no target is set.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 몬스터 순찰 시스템입니다.
	/// </summary>
	public class MonsterPatrolSystem : XBehaviour
	{
		public MonsterCharacter Owner;

		public float PatrolSpeedMultiplier = 1f;
		public float PatrolCooldown = 5f;

		public float PatrolMinDistance = 3f;
		public float PatrolMaxDistance = 3f;

		public float PatrolAreaX = 3f;
		public float PatrolAreaY = 3f;

		public Vector3 TargetPosition;

		public bool IsCooldownPatrol;

		protected bool _isFlyMonster;
		protected float _distance;
		protected float _distanceY;
		protected bool _facingRight;
		protected CommandInfo _currentCommand = new CommandInfo();
		/// <summary>
		/// Non-null while a cooldown runs. StartCooldown logs an error instead of starting a second
		/// one.
		/// </summary>
		protected Coroutine _coroutineCooldownTime;

		private const float PATROL_MIN_DISTANCE = 3f;
		private const float PATROL_MAX_DISTANCE = 3f;

		public float OwnerHeight
		{
			get
			{
				// The downward ground ray is this height plus CheckHeight, so a collider 2 units
				// tall casts 3 units.
				return Owner.boxCollider2D.size.y;
			}
		}

		public float CheckHeight
		{
			get
			{
				return 1f;
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<MonsterCharacter>();
			}

			// Zero distances fall back to the constants, both 3.
			if (Mathf.Approximately(0f, PatrolMinDistance))
			{
				PatrolMinDistance = PATROL_MIN_DISTANCE;
			}

			if (Mathf.Approximately(0f, PatrolMaxDistance))
			{
				PatrolMaxDistance = PATROL_MAX_DISTANCE;
			}
		}

		public void ResetValues()
		{
			_currentCommand.Reset();
			TargetPosition = Vector3.zero;

			// StopCooldown runs first because StartCooldown refuses to start while the handle is
			// still non-null; the cooldown then restarts from full.
			StopCooldown();
			StartCooldown();
		}

		public void Initialize()
		{
			// Only the coroutine is stopped; IsCooldownPatrol is not touched here.
			StopXCoroutine(ref _coroutineCooldownTime);
		}

		public void SetIsFlying(bool isFlying)
		{
			_isFlyMonster = isFlying;
		}

		public void SetPatrolPositionInGround()
		{
			RaycastHit2D hInfo;

			// 몬스터의 발 밑 땅이 어디인지 찾습니다. (히트리스트)
			hInfo = Physics2D.Raycast(transform.position, Vector2.down, OwnerHeight + CheckHeight, 1 << 8);
			// With no ground below, TargetPosition is left unchanged.
			if (hInfo.collider != null)
			{
				Vector2 hitPoint = Vector2.zero;
				Vector2 direction = Vector2.zero;
				float distance = RandomEx.Range(PatrolMinDistance, PatrolMaxDistance);

				bool isRight = RandomEx.GetBoolValue();
				if (isRight)
				{
					float posX = hInfo.collider.bounds.max.x;
					// The target goes no further than the ground's right edge. At x=2 with
					// distance 3, ground ending at 4 gives 4, and ground ending at 10 gives 5.
					if (transform.position.x + distance < posX)
					{
						posX = transform.position.x + distance;
					}

					hitPoint = new Vector3(posX, transform.position.y);
					direction = Vector2.right;
				}
				else
				{
					float posX = hInfo.collider.bounds.min.x;
					if (transform.position.x - distance > posX)
					{
						posX = transform.position.x - distance;
					}

					hitPoint = new Vector3(posX, transform.position.y);
					direction = Vector2.left;
				}

				// 왼쪽/오른쪽 탐색 목표 지점으로 이동 가능한지?
				hInfo = Physics2D.Raycast(transform.position, direction, distance, 1 << 8);
				if (hInfo.collider == null)
				{
					TargetPosition = hitPoint;
				}
				else
				{
					if (isRight)
					{
						TargetPosition = (Vector3)(hInfo.point - new Vector2(Owner.boxCollider2D.size.x * 0.5f, 0f));
					}
					else
					{
						TargetPosition = (Vector3)(hInfo.point + new Vector2(Owner.boxCollider2D.size.x * 0.5f, 0f));
					}
				}
			}
		}

		public void SetPatrolPositionInAir()
		{
			Vector3 position = Vector3.zero;
			float distance;

			// 비행 몬스터의 순찰 위치
			position.x = transform.position.x + RandomEx.Range(-PatrolAreaX * 0.5f, PatrolAreaX * 0.5f);
			position.y = transform.position.y + RandomEx.Range(-PatrolAreaY * 0.5f, PatrolAreaY * 0.5f);

			// 장애물 체크
			Vector3 direction = (position - transform.position);
			distance = Vector3.Distance(position, transform.position);
			RaycastHit2D hInfo = Physics2D.Raycast(transform.position, direction, distance, 1 << 8);
			if (hInfo.collider != null)
			{
				// On an obstacle hit, half the collider size is subtracted on both axes whatever
				// the direction of travel.
				position = hInfo.point - (Owner.boxCollider2D.size * 0.5f);
			}

			// 몬스터가 맵 상단의 임계값 이상으로 비행하지 않도록 조정
			float positionMaxY = ObmeRix.Data.JsonDataManager.FindGameConstantValue(GameConstantNames.DEFAULT_POSITION_MAX_Y);
			// The y value is capped at the game constant, so flying targets never go above it.
			if (position.y > positionMaxY)
			{
				position.y = positionMaxY;
			}

			TargetPosition = position;
		}

		public bool IsVaildTargetPosition()
		{
			// A target exactly at the origin counts as no target.
			return !TargetPosition.IsZero();
		}

		public bool TryPatrol()
		{
			if (IsCooldownPatrol)
			{
				return false;
			}
			return true;
		}

		public void DoPatrol()
		{
			// The command is cleared first, so a path that returns early through ResetValues still
			// submits a cleared command.
			_currentCommand.Reset();

			if (!Owner.IsFlying)
			{
				// 1. 지상인 경우
				PatrolInGround();
			}
			else
			{
				// 2. 공중인 경우
				PatrolInAir();
			}

			Owner.commandSystem.AddCurrentCommandInfo(_currentCommand);
			Owner.commandSystem.ExecuteCommand();

			// The patrol speed multiplier is applied after every call, including calls that reset
			// the patrol.
			Owner.physicsController.MoveSpeedMultiplier = PatrolSpeedMultiplier;
		}

		private void PatrolInGround()
		{
			_distance = Vector2.Distance(TargetPosition, Owner.transform.position);
			_facingRight = TargetPosition.x > Owner.transform.position.x;

			// Within 1 unit, the target counts as reached.
			if (_distance < 1f)
			{
				ResetValues();
				return;
			}

			// Ground patrol sets only an X direction, so a target more than 2 units off in height,
			// as GetDifference measures it, is given up.
			if (TargetPosition.y.GetDifference(Owner.transform.position.y) > 2f)
			{
				ResetValues();
				return;
			}

			// 이동하려는 방향에 다른 필드가 있다면
			if (_facingRight &&
				Owner.collisionController.IsRightCollision)
			{
				ResetValues();
				return;
			}
			else if (!_facingRight &&
				Owner.collisionController.IsLeftCollision)
			{
				ResetValues();
				return;
			}

			// 이동하려는 방향에 지형이 없다면
			if (Owner.collisionController.UseCheckFrontGround)
			{
				if (_facingRight &&
				!Owner.collisionController.IsFrontRightGround)
				{
					ResetValues();
					return;
				}
				else if (!_facingRight &&
					!Owner.collisionController.IsFrontLeftGround)
				{
					ResetValues();
					return;
				}

				_currentCommand.directionalX = _facingRight ? 1 : -1;
			}
			else
			{
				_currentCommand.directionalX = _facingRight ? 1 : -1;
			}
		}

		private void PatrolInAir()
		{
			_distance = Vector2.Distance(TargetPosition, Owner.transform.position);
			_facingRight = TargetPosition.x > Owner.transform.position.x;

			if (_distance < 1f)
			{
				ResetValues();
				return;
			}

			// 몬스터 옆에 장애물이 있으면 ResetValues();
			if (_facingRight &&
				Owner.collisionController.IsRightCollision)
			{
				ResetValues();
				return;
			}
			else if (!_facingRight &&
				Owner.collisionController.IsLeftCollision)
			{
				ResetValues();
				return;
			}

			// 몬스터 아래쪽에 장애물이 있으면 ResetValues();
			if (Owner.collisionController.IsGrounded)
			{
				ResetValues();
				return;
			}

			// 몬스터 위쪽에 장애물이 있으면 ResetValues();
			if (Owner.collisionController.IsCelling)
			{
				ResetValues();
				return;
			}

			Vector3 normal = (TargetPosition - Owner.transform.position);
			// Components under 0.1 are zeroed without renormalizing. For example, (10, 0.5)
			// normalizes to about (0.999, 0.05), and y becomes 0.
			normal.Normalize();

			if (Mathf.Abs(normal.x) < 0.1f)
			{
				normal.x = 0f;
			}

			if (Mathf.Abs(normal.y) < 0.1f)
			{
				normal.y = 0f;
			}

			_currentCommand.directionalX = normal.x;
			_currentCommand.directionalY = normal.y;
		}

		private void StartCooldown()
		{
			if (_coroutineCooldownTime == null)
			{
				_coroutineCooldownTime = StartXCoroutine(ProcessCooldownTime());
			}
			else
			{
				Log.Error("Failed to start cooldown in monster patrol system. {0}", this.GetHierarchyPath());
			}
		}

		private void StopCooldown()
		{
			StopXCoroutine(ref _coroutineCooldownTime);
		}

		private IEnumerator ProcessCooldownTime()
		{
			IsCooldownPatrol = true;

			yield return new WaitForSeconds(PatrolCooldown);

			IsCooldownPatrol = false;
			// The coroutine clears its own handle when it finishes, so the next StartCooldown can
			// run without an error.
			_coroutineCooldownTime = null;
		}
	}
}
