/*
 * Computes a character's velocity each physics step from directional input, gravity and jump
 * impulses, an optional force-velocity mover that overrides it, and an optional follow target that
 * replaces the input. Move runs these in a fixed order, hands the frame's displacement to
 * CollisionController, then zeroes vertical speed against ground or ceiling. Force-velocity and
 * follow state live in private fields cleared by CompleteForceVelocity, ResetFollowing, OnSpawn
 * and OnDespawn. The death flag blocks input, jumps and new force velocities. Completion of a
 * force velocity or a follow is reported through callbacks set from outside.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// 캐릭터의 속도를 계산합니다. (방향 입력, 중력과 점프, 강제 이동(FV), 목표 따라가기)
    /// CharacterManager.FixedUpdate → Character.Move() 에서 매 물리 프레임 호출되고,
    /// 계산된 이동량은 CollisionController가 지형과의 충돌에 맞춰 적용합니다.
    /// </summary>
    public class PhysicsController : XBehaviour
    {
        public Character Owner;
        public CollisionController collisionController;

        [Header("== Move ==")]
        public float MoveSpeed = 6f;                // 이동 속도 (스탯으로 갱신)
        public float MoveSpeedMultiplier = 1f;      // 이동 속도 배율 (순찰 등)

        [Header("== Jump ==")]
        public float Gravity = GameDefine.DEFAULT_PHYSICS_DEFAULT_GRAVITY;
        public float MaxJumpHeight = 4f;            // 점프 키를 누르고 있을 때의 점프 높이
        public float MinJumpHeight = 1f;            // 점프 키를 바로 뗐을 때의 점프 높이
        public float MaxFallSpeed = 30f;

        [Header("== Follow ==")]
        public bool UseFollowing;                   // 목표를 계속 따라감
        public bool UseOnceFollowing;               // 목표에 한 번 도착하면 따라가기를 끝냄
        public float MinDistanceToOwner = 0.5f;     // 도착으로 보는 거리

        /// <summary>
        /// Units per second; Move multiplies it by fixedDeltaTime before passing it to the
        /// collision controller.
        /// </summary>
        public Vector3 Velocity;

        private Vector2 _directionalInput;
        /// <summary>
        /// Cached by ApplyMoveDataToJumpInfo, so changing Gravity or the jump heights has no effect
        /// until it is called again.
        /// </summary>
        private float _maxJumpVelocity;
        private float _minJumpVelocity;
        /// <summary>
        /// Set by OnDie and cleared by OnSpawn.
        /// </summary>
        private bool _isDied;

        // 강제 이동
        private ForceVelocityMover _forceVelocityMover;
        /// <summary>
        /// The velocity the force velocity produced this step, or zero when none is active. The
        /// wall check reads its sign as the push direction.
        /// </summary>
        private Vector3 _forceVelocity;
        /// <summary>
        /// Remaining seconds, counted down in UpdateForceVelocity and checked after each Move.
        /// </summary>
        private float _forceVelocityTime;
        /// <summary>
        /// While set, the force velocity stops overwriting vertical speed, so a jump made during it
        /// rises and falls under gravity.
        /// </summary>
        private bool _isJumpingDuringFV;
        /// <summary>
        /// Keeps the wall-collision event to at most one per force velocity.
        /// </summary>
        private bool _isCollidedWithWallDuringFV;
        private UnityAction<int> _onForceVelocityCompleted;

        // 따라가기
        private Transform _followTransform;
        private Vector3 _followPosition;
        private bool _hasFollowPosition;
        private bool _isFollowCompleted;
        private UnityAction _onFollowCompleted;

        /// <summary>
        /// 현재 강제 이동으로 적용되는 속도
        /// </summary>
        public Vector3 ForceVelocity
        {
            get { return _forceVelocity; }
        }

        /// <summary>
        /// 적용된 강제 이동이 방향 입력을 따르는지
        /// </summary>
        public bool IsInputDirection
        {
            get { return CheckAppliedForceVelocityHasInputDirection(); }
        }

        private bool IsFlying
        {
            get { return Owner != null && Owner.IsFlying; }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = GetComponent<Character>();
            }
            if (collisionController == null)
            {
                collisionController = GetComponent<CollisionController>();
            }

            // Jump speeds are computed here from the inspector values, so jumps work before any
            // spawn call.
            ApplyMoveDataToJumpInfo();
        }

        #region Move Data

        /// <summary>
        /// 이동 속도를 적용합니다. (StatSystem의 이동 속도 스탯)
        /// </summary>
        public void ApplyCharacterMoveData(float moveSpeed)
        {
            MoveSpeed = moveSpeed;
        }

        /// <summary>
        /// 중력과 점프 높이로 점프 속도를 다시 계산합니다.
        /// v = sqrt(2 * |g| * h)
        /// </summary>
        public void ApplyMoveDataToJumpInfo()
        {
            float gravity = Mathf.Abs(Gravity);
            // The sign of Gravity is ignored. For example, with Gravity -50 and MaxJumpHeight 4
            // the result is sqrt(400) = 20, and with MinJumpHeight 1 it is sqrt(100) = 10.
            _maxJumpVelocity = Mathf.Sqrt(2f * gravity * MaxJumpHeight);
            _minJumpVelocity = Mathf.Sqrt(2f * gravity * MinJumpHeight);
        }

        #endregion Move Data

        #region Input

        /// <summary>
        /// 방향 입력을 설정합니다. 이동 입력이 있으면 true를 반환합니다.
        /// </summary>
        public bool SetDirectionalInput(float x, float y)
        {
            if (_isDied)
            {
                _directionalInput = Vector2.zero;
                return false;
            }

            _directionalInput = new Vector2(x, y);
            // The input is stored even when it is zero; the result is true only when at least one
            // axis is not approximately zero.
            return !(Mathf.Approximately(x, 0f) && Mathf.Approximately(y, 0f));
        }

        /// <summary>
        /// 점프 키를 눌렀을 때. 아래 방향 입력 중 통과 발판 위라면 발판 아래로 떨어집니다.
        /// </summary>
        public void OnJumpInputDown()
        {
            if (_isDied)
            {
                return;
            }

            // Down plus jump on a pass-through platform drops through it, and no upward velocity
            // is set.
            if (_directionalInput.y < 0f && collisionController != null && collisionController.IsOnPlatform)
            {
                collisionController.FallThroughPlatform();
                return;
            }

            Velocity.y = _maxJumpVelocity;
        }

        /// <summary>
        /// 강제 이동 중에 점프 키를 눌렀을 때. 강제 이동은 유지하고 세로 속도만 점프로 바꿉니다.
        /// </summary>
        public void OnJumpInputDownDuringFV()
        {
            if (_isDied)
            {
                return;
            }

            _isJumpingDuringFV = true;
            Velocity.y = _maxJumpVelocity;
        }

        /// <summary>
        /// 점프 키를 뗐을 때. 올라가는 중이면 낮은 점프 속도로 줄입니다.
        /// </summary>
        public void OnJumpInputUp()
        {
            // Only upward speed above the low jump is cut. For example, 18 becomes 10 on release,
            // while 8 or any falling speed is left unchanged.
            if (Velocity.y > _minJumpVelocity)
            {
                Velocity.y = _minJumpVelocity;
            }
        }

        #endregion Input

        #region Move

        /// <summary>
        /// 한 물리 프레임 만큼 이동합니다.
        /// </summary>
        public void Move()
        {
            if (collisionController == null)
            {
                collisionController = GetComponent<CollisionController>();
                if (collisionController == null)
                {
                    return;
                }
            }

            float deltaTime = Time.fixedDeltaTime;

            // A dead character gets zero input, and UpdateFollowing also passes input through
            // unchanged while dead.
            Vector2 input = _isDied ? Vector2.zero : _directionalInput;
            input = UpdateFollowing(input);

            // The order matters: CalculateVelocity sets the base, then UpdateForceVelocity
            // overwrites x, and also y unless gravity or a jump is in use, so an active force
            // velocity wins over input.
            CalculateVelocity(input, deltaTime);
            UpdateForceVelocity(input, deltaTime);

            collisionController.Move(Velocity * deltaTime);

            // Zeroing after the collision move keeps gravity from piling up while standing and
            // stops upward speed at a ceiling.
            if (collisionController.IsGrounded && Velocity.y < 0f)
            {
                Velocity.y = 0f;
            }
            if (collisionController.IsCelling && Velocity.y > 0f)
            {
                Velocity.y = 0f;
            }

            // The wall check runs before completion, so it still sees the mover's data in the
            // frame its time runs out.
            CheckCollideWithWallDuringFV();
            CompleteForceVelocityWithTime();
        }

        private void CalculateVelocity(Vector2 input, float deltaTime)
        {
            float speed = MoveSpeed * MoveSpeedMultiplier;

            // There is no acceleration. For example, input.x -1 with MoveSpeed 6 and multiplier
            // 0.5 gives -3 at once.
            Velocity.x = input.x * speed;

            if (IsFlying && _isDied == false)
            {
                // A flying character's vertical speed comes straight from input.y with no gravity;
                // once dead it falls like the others.
                Velocity.y = input.y * speed;
            }
            else
            {
                // Gravity accumulates each step and is clamped only on the negative side. For
                // example, with Gravity -50 and a step of 0.02, the speed drops by 1 per step
                // until it reaches -MaxFallSpeed.
                Velocity.y += Gravity * deltaTime;
                if (Velocity.y < -MaxFallSpeed)
                {
                    Velocity.y = -MaxFallSpeed;
                }
            }
        }

        /// <summary>
        /// 속도를 초기화합니다.
        /// </summary>
        public void ResetVelocity()
        {
            Velocity = Vector3.zero;
        }

        /// <summary>
        /// 외부(움직이는 발판 등)에서 밀어주는 이동량을 바로 적용합니다.
        /// </summary>
        public void SetAdditionalVelocity(Vector3 additionalVelocity)
        {
            // The displacement is applied immediately and is not scaled by deltaTime or stored in
            // Velocity. Without a collision controller the position is moved directly, ignoring
            // terrain.
            if (collisionController != null)
            {
                collisionController.Move(additionalVelocity);
            }
            else
            {
                position += additionalVelocity;
            }
        }

        #endregion Move

        #region Force Velocity

        /// <summary>
        /// 새 강제 이동을 적용할 수 있는지. 적용중인 강제 이동보다 우선순위가 낮으면 적용할 수 없습니다.
        /// </summary>
        public bool TryForceVelocity(ForceVelocityMover info)
        {
            if (info == null || info.Data == null || info.TID == 0)
            {
                return false;
            }
            if (_isDied)
            {
                return false;
            }
            if (_forceVelocityMover != null && _forceVelocityMover.Data != null)
            {
                // Only a strictly lower priority is refused, so an equal priority may replace the
                // active force velocity.
                if (info.Data.Priority < _forceVelocityMover.Data.Priority)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 강제 이동을 시작합니다. 적용중인 강제 이동은 완료 처리됩니다.
        /// FV의 버프와 함께 전달된 버프(FVBuff)를 소유자에게 적용합니다.
        /// </summary>
        public void SetForceVelocity(ForceVelocityMover info)
        {
            if (info == null || info.Data == null)
            {
                return;
            }

            if (_forceVelocityMover != null)
            {
                // The previous mover is completed first, so its completion callback fires with its
                // own TID before the new one takes over.
                CompleteForceVelocity();
            }

            _forceVelocityMover = info;
            _forceVelocityTime = info.Data.Duration;
            _isJumpingDuringFV = false;
            _isCollidedWithWallDuringFV = false;

            // Writing the velocity immediately means Velocity already holds it before the next
            // Move.
            Vector2 velocity = info.Velocity;
            _forceVelocity = velocity;
            Velocity.x = velocity.x;
            Velocity.y = velocity.y;

            ApplyForceVelocityBuff(info);
        }

        public void SetForceVelocityCompltedEvent(UnityAction<int> action)
        {
            _onForceVelocityCompleted = action;
        }

        private void ApplyForceVelocityBuff(ForceVelocityMover info)
        {
            if (Owner == null || Owner.buffSystem == null)
            {
                return;
            }

            // Two separate buffs are applied: the data's own buff is inserted on its own, while
            // FVBuff is inserted with the values 1 and 1 and the mover's caster.
            if (info.Data.Buff != BuffNames.None)
            {
                Owner.buffSystem.Insert(info.Data.Buff);
            }

            if (info.FVBuff != BuffNames.None)
            {
                Owner.buffSystem.Insert(info.FVBuff, 1, 1, info.Caster);
            }
        }

        private void UpdateForceVelocity(Vector2 input, float deltaTime)
        {
            if (_forceVelocityMover == null || _forceVelocityMover.Data == null)
            {
                _forceVelocity = Vector3.zero;
                return;
            }

            _forceVelocityTime -= deltaTime;

            Vector2 velocity = _forceVelocityMover.Velocity;
            // Only the horizontal sign follows the input, and the magnitude is kept. For example,
            // velocity.x 8 with input.x -0.3 becomes -8; zero input keeps the mover's own sign.
            if (_forceVelocityMover.Data.UseInputDirection && Mathf.Approximately(input.x, 0f) == false)
            {
                velocity.x = Mathf.Abs(velocity.x) * Mathf.Sign(input.x);
            }

            Velocity.x = velocity.x;
            // With UseGravity, or after a jump during the force velocity, vertical speed is left
            // to the gravity step in CalculateVelocity.
            if (_isJumpingDuringFV == false && _forceVelocityMover.Data.UseGravity == false)
            {
                Velocity.y = velocity.y;
            }

            _forceVelocity = new Vector3(Velocity.x, Velocity.y);
        }

        private void CompleteForceVelocityWithTime()
        {
            if (_forceVelocityMover == null)
            {
                return;
            }

            // A Duration of 0 or less ends the force velocity after the first Move that follows
            // it.
            if (_forceVelocityTime <= 0f)
            {
                CompleteForceVelocity();
            }
        }

        private void CompleteForceVelocity()
        {
            if (_forceVelocityMover == null)
            {
                return;
            }

            // The TID is read before the mover is cleared so the callback can still receive it.
            int forceVelocityTID = _forceVelocityMover.TID;
            bool useGravity = _forceVelocityMover.Data != null && _forceVelocityMover.Data.UseGravity;

            _forceVelocityMover = null;
            _forceVelocity = Vector3.zero;
            _forceVelocityTime = 0f;
            _isJumpingDuringFV = false;
            _isCollidedWithWallDuringFV = false;

            // 강제 이동이 끝나면 가로 속도는 입력을 따르고, 중력을 쓰지 않는 강제 이동의 세로 속도는 멈춥니다.
            Velocity.x = 0f;
            // Only upward speed is stopped; a falling character keeps its downward speed.
            if (useGravity == false && Velocity.y > 0f)
            {
                Velocity.y = 0f;
            }

            if (_onForceVelocityCompleted != null)
            {
                _onForceVelocityCompleted.Invoke(forceVelocityTID);
            }
        }

        /// <summary>
        /// 강제 이동 중 벽에 부딪히면 한 번 알립니다.
        /// </summary>
        private void CheckCollideWithWallDuringFV()
        {
            if (_forceVelocityMover == null || _isCollidedWithWallDuringFV)
            {
                return;
            }

            // Touching a wall counts only when the force velocity pushes toward it, so moving away
            // from a wall being touched does not trigger the event.
            bool isCollided = (collisionController.IsLeftCollision && _forceVelocity.x < 0f) ||
                              (collisionController.IsRightCollision && _forceVelocity.x > 0f);
            if (isCollided == false)
            {
                return;
            }

            _isCollidedWithWallDuringFV = true;
            if (Owner != null)
            {
                GlobalEvent<SID, FVNames>.Send(GlobalEventType.CHARACTER_COLLIDE_WITH_WALL, Owner.SID, _forceVelocityMover.Data.Name);
            }
        }

        /// <summary>
        /// 적용중인 강제 이동을 멈춥니다.
        /// </summary>
        public void ResetForceVelocityExtern()
        {
            CompleteForceVelocity();
        }

        /// <summary>
        /// 적용중인 강제 이동이 해당 FV이면 멈춥니다.
        /// </summary>
        public void ResetForceVelocityExtern(FVNames forceVelocityName)
        {
            if (_forceVelocityMover == null)
            {
                return;
            }

            // The match is made on the TID, converted from the enum value.
            if (_forceVelocityMover.TID == BitConvert.Enum32ToInt(forceVelocityName))
            {
                CompleteForceVelocity();
            }
        }

        public bool CheckAppliedAnyForceVelocity()
        {
            return _forceVelocityMover != null;
        }

        /// <summary>
        /// 자신의 행동으로 적용된 강제 이동인지 (공격을 받아 움직이는 것이 아닌)
        /// </summary>
        public bool CheckAppliedOwnerForceVelocity()
        {
            if (_forceVelocityMover == null || _forceVelocityMover.Data == null)
            {
                return false;
            }
            return _forceVelocityMover.Data.Subject != FVSubjects.Target;
        }

        public bool CheckAppliedForceVelocityHasInputDirection()
        {
            if (_forceVelocityMover == null || _forceVelocityMover.Data == null)
            {
                return false;
            }
            return _forceVelocityMover.Data.UseInputDirection;
        }

        /// <summary>
        /// 적용중인 강제 이동의 우선순위가 0이면 (점프 등으로 취소할 수 있음)
        /// </summary>
        public bool CheckAppliedForceVelocityPriorityIsZero()
        {
            if (_forceVelocityMover == null || _forceVelocityMover.Data == null)
            {
                return false;
            }
            return _forceVelocityMover.Data.Priority == 0;
        }

        #endregion Force Velocity

        #region Follow

        /// <summary>
        /// 따라갈 대상을 설정합니다.
        /// </summary>
        public void SetTargetToFollow(Transform target)
        {
            _followTransform = target;
            // Setting a transform drops any position target, and the other overload does the
            // reverse. TryGetFollowTarget prefers the transform.
            _hasFollowPosition = false;
            _isFollowCompleted = false;
        }

        /// <summary>
        /// 따라갈 위치를 설정합니다.
        /// </summary>
        public void SetTargetToFollow(Vector3 targetPosition)
        {
            _followTransform = null;
            _followPosition = targetPosition;
            _hasFollowPosition = true;
            _isFollowCompleted = false;
        }

        public void SetFollowCompletedEvent(UnityAction action)
        {
            _onFollowCompleted = action;
        }

        private bool TryGetFollowTarget(out Vector3 targetPosition)
        {
            if (_followTransform != null)
            {
                targetPosition = _followTransform.position;
                return true;
            }
            if (_hasFollowPosition)
            {
                targetPosition = _followPosition;
                return true;
            }
            targetPosition = Vector3.zero;
            return false;
        }

        /// <summary>
        /// 따라가는 중이면 목표 방향의 입력을 반환합니다.
        /// </summary>
        private Vector2 UpdateFollowing(Vector2 input)
        {
            if (_isDied)
            {
                return input;
            }
            if (UseFollowing == false && UseOnceFollowing == false)
            {
                return input;
            }

            Vector3 targetPosition;
            if (TryGetFollowTarget(out targetPosition) == false)
            {
                return input;
            }

            Vector3 offset = targetPosition - position;
            if (IsFlying == false)
            {
                // Ground characters ignore the height difference and measure only horizontal
                // distance.
                offset.y = 0f;
            }

            // For example, with MinDistanceToOwner 0.5 a target 0.4 away counts as arrived. The
            // flag makes the callback fire once per arrival, and moving away again resets it, so a
            // later arrival reports again. Once-mode also clears the target.
            if (offset.magnitude <= MinDistanceToOwner)
            {
                if (_isFollowCompleted == false)
                {
                    _isFollowCompleted = true;
                    if (UseOnceFollowing)
                    {
                        UseOnceFollowing = false;
                        _followTransform = null;
                        _hasFollowPosition = false;
                    }
                    if (_onFollowCompleted != null)
                    {
                        _onFollowCompleted.Invoke();
                    }
                }
                // Inside the radius the input is zero, which overrides the player's input
                // entirely.
                return Vector2.zero;
            }

            _isFollowCompleted = false;

            if (IsFlying == false)
            {
                // Ground following moves at full speed toward the target and keeps the original
                // vertical input. For example, an offset.x of 3.2 becomes 1.
                return new Vector2(Mathf.Sign(offset.x), input.y);
            }
            // Flying following steers on both axes toward the target instead of using the player's
            // input.
            return VectorEx.Normalize(new Vector2(offset.x, offset.y));
        }

        private void ResetFollowing()
        {
            UseFollowing = false;
            UseOnceFollowing = false;
            _followTransform = null;
            _hasFollowPosition = false;
            _isFollowCompleted = false;
            _onFollowCompleted = null;
        }

        #endregion Follow

        #region Spawn / Die

        public void OnSpawn()
        {
            _isDied = false;
            _directionalInput = Vector2.zero;
            Velocity = Vector3.zero;
            // Dropping the mover here bypasses CompleteForceVelocity, so no completion callback
            // fires.
            _forceVelocityMover = null;
            _forceVelocity = Vector3.zero;
            _forceVelocityTime = 0f;
            _isJumpingDuringFV = false;
            _isCollidedWithWallDuringFV = false;

            if (collisionController != null)
            {
                collisionController.ResetCollisions();
            }

            ApplyMoveDataToJumpInfo();
        }

        public void OnDespawn()
        {
            // Despawn reuses the spawn reset, then also clears the follow state and the
            // force-velocity callback, which spawn keeps.
            OnSpawn();
            ResetFollowing();
            _onForceVelocityCompleted = null;
        }

        /// <summary>
        /// 사망하면 입력과 강제 이동을 멈추고 중력만 받습니다.
        /// </summary>
        public void OnDie()
        {
            if (_forceVelocityMover != null)
            {
                // Completing first fires the callback and zeroes horizontal speed before the death
                // flag is set.
                CompleteForceVelocity();
            }

            _isDied = true;
            _directionalInput = Vector2.zero;
            Velocity.x = 0f;
            // Upward speed is cut so the dead character drops, and later Move calls keep applying
            // gravity.
            if (Velocity.y > 0f)
            {
                Velocity.y = 0f;
            }
            ResetFollowing();
        }

        #endregion Spawn / Die
    }
}
