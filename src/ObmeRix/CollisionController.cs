/*
 * Moves a character by a requested displacement, shrinking it against colliders in CollisionMask
 * with rays cast from the corners supplied by RaycastController. Move clears the per-move contact
 * flags, clips x first, then clips y from the x-shifted position, applies the result to the
 * transform, and can then probe for ground beyond each bottom corner. Through-tagged colliders
 * block only from above; they are skipped for a while after FallThroughPlatform, or whenever
 * SetDefaultIgnorePlatform turned ignoring on.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 캐릭터의 이동량을 지형(충돌 레이어)과의 충돌에 맞게 줄여서 이동시키고 충돌 상태를 기록합니다.
    /// 통과 발판(Through 태그)은 위에서 아래로 내려올 때만 밟히고, 미끄러운 바닥(Slippery 태그)은 IsSlippery로 알립니다.
    /// </summary>
    public class CollisionController : RaycastController
    {
        public LayerMask CollisionMask;

        [Header("== Front Ground ==")]
        public bool UseCheckFrontGround;        // 이동 방향 앞에 바닥이 있는지 확인할지
        public float FrontGroundOffset = 0.1f;  // 충돌 영역 바깥으로 떨어진 거리
        public float FrontGroundDistance = 1f;  // 바닥을 찾는 거리

        public float FallThroughPlatformTime = 0.5f;

        private bool _isGrounded;
        private bool _isCelling;
        private bool _isLeftCollision;
        private bool _isRightCollision;
        private bool _isSlippery;
        private bool _isOnPlatform;
        private bool _isFrontLeftGround;
        private bool _isFrontRightGround;

        /// <summary>
        /// ResetCollisions copies this into _isIgnorePlatform, which is the flag the raycasts
        /// actually read.
        /// </summary>
        private bool _defaultIgnorePlatform;
        private bool _isIgnorePlatform;
        private bool _isFallingThroughPlatform;
        private Coroutine _fallThroughPlatformCoroutine;

        public bool IsGrounded { get { return _isGrounded; } }
        public bool IsCelling { get { return _isCelling; } }
        public bool IsLeftCollision { get { return _isLeftCollision; } }
        public bool IsRightCollision { get { return _isRightCollision; } }
        public bool IsSlippery { get { return _isSlippery; } }
        public bool IsOnPlatform { get { return _isOnPlatform; } }
        public bool IsFrontLeftGround { get { return _isFrontLeftGround; } }
        public bool IsFrontRightGround { get { return _isFrontRightGround; } }

        protected override void OnInit()
        {
            base.OnInit();

            // An unset mask (value 0, no layers) falls back to the game's collision mask, so a new
            // component collides without setup.
            if (CollisionMask.value == 0)
            {
                CollisionMask = GameLayer.Mask.Collision;
            }
        }

        /// <summary>
        /// 기본적으로 통과 발판을 무시할지 설정합니다. (비행 캐릭터는 발판을 무시)
        /// </summary>
        public void SetDefaultIgnorePlatform(bool ignorePlatform)
        {
            _defaultIgnorePlatform = ignorePlatform;
            _isIgnorePlatform = ignorePlatform;
        }

        /// <summary>
        /// 밟고 있는 통과 발판 아래로 잠시동안 떨어집니다.
        /// </summary>
        public void FallThroughPlatform()
        {
            _isFallingThroughPlatform = true;
            // Calling again while already falling restarts the timer instead of stacking a second
            // one, so the window lasts FallThroughPlatformTime from the latest call.
            StopXCoroutine(ref _fallThroughPlatformCoroutine);
            _fallThroughPlatformCoroutine = CoroutineNextTimer(FallThroughPlatformTime, ResetFallingThroughPlatform);
        }

        private void ResetFallingThroughPlatform()
        {
            _isFallingThroughPlatform = false;
            _fallThroughPlatformCoroutine = null;
        }

        /// <summary>
        /// 충돌 상태를 초기화합니다.
        /// </summary>
        public void ResetCollisions()
        {
            _isGrounded = false;
            _isCelling = false;
            _isLeftCollision = false;
            _isRightCollision = false;
            _isSlippery = false;
            _isOnPlatform = false;
            _isFrontLeftGround = false;
            _isFrontRightGround = false;

            // Also cancels a pending fall-through, so a reset character lands on platforms again
            // at once.
            _isIgnorePlatform = _defaultIgnorePlatform;
            _isFallingThroughPlatform = false;
            StopXCoroutine(ref _fallThroughPlatformCoroutine);
        }

        /// <summary>
        /// 이동량(displacement)만큼 이동합니다. 지형에 막히면 그 앞까지만 이동합니다.
        /// </summary>
        public void Move(Vector3 displacement)
        {
            CalculateRaySpacing();
            UpdateRaycastOrigins();

            // The front-ground flags are not cleared here; they keep their last values unless
            // UseCheckFrontGround refreshes them after the move.
            _isGrounded = false;
            _isCelling = false;
            _isLeftCollision = false;
            _isRightCollision = false;
            _isSlippery = false;
            _isOnPlatform = false;

            // Horizontal runs first because VerticalCollisions offsets its rays by the clipped
            // displacement.x, testing where the body will be after the sideways step.
            HorizontalCollisions(ref displacement);
            VerticalCollisions(ref displacement);

            transform.position += new Vector3(displacement.x, displacement.y, 0f);

            if (UseCheckFrontGround)
            {
                // Origins are recomputed so the front-ground probe starts from the moved bounds.
                UpdateRaycastOrigins();
                CheckFrontGround();
            }
        }

        private void HorizontalCollisions(ref Vector3 displacement)
        {
            float directionX;
            if (Mathf.Approximately(displacement.x, 0f))
            {
                // With no horizontal movement, rays still go out in the facing direction given by
                // the scale sign, so wall contact flags are set while standing against a wall;
                // displacement.x stays zero below.
                directionX = (lossyScale.x >= 0f) ? 1f : -1f;
            }
            else
            {
                directionX = Mathf.Sign(displacement.x);
            }

            float rayLength = Mathf.Abs(displacement.x) + skinWidth;
            // A minimum reach of two skin widths lets tiny or zero moves still detect a touching
            // wall.
            if (Mathf.Abs(displacement.x) < skinWidth)
            {
                rayLength = skinWidth * 2f;
            }

            for (int i = 0; i < horizontalRayCount; i++)
            {
                Vector2 rayOrigin = (directionX < 0f) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (horizontalRaySpacing * i);

                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, CollisionMask);
                if (hit.collider == null)
                {
                    continue;
                }

                // 통과 발판은 옆에서 막지 않는다
                if (GameTag.CompareTag(hit.collider, GameTags.Through))
                {
                    continue;
                }

                // A zero distance means the ray began inside the collider; such hits neither clip
                // the move nor set a flag.
                if (hit.distance == 0f)
                {
                    continue;
                }

                if (Mathf.Approximately(displacement.x, 0f) == false)
                {
                    // Example with skinWidth 0.015: moving right by 0.5 casts 0.515; a hit at 0.2
                    // clips displacement.x to 0.185.
                    displacement.x = (hit.distance - skinWidth) * directionX;
                }
                // Each hit shortens the later rays, so only a nearer obstacle can clip further and
                // the nearest hit decides the final value.
                rayLength = hit.distance;

                _isLeftCollision = (directionX < 0f);
                _isRightCollision = (directionX > 0f);
            }
        }

        private void VerticalCollisions(ref Vector3 displacement)
        {
            // Zero y counts as downward, so a character standing still still probes the floor and
            // gets IsGrounded.
            float directionY = (displacement.y > 0f) ? 1f : -1f;
            float rayLength = Mathf.Abs(displacement.y) + skinWidth;
            if (Mathf.Abs(displacement.y) < skinWidth)
            {
                rayLength = skinWidth * 2f;
            }

            for (int i = 0; i < verticalRayCount; i++)
            {
                Vector2 rayOrigin = (directionY < 0f) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (verticalRaySpacing * i + displacement.x);

                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, CollisionMask);
                if (hit.collider == null)
                {
                    continue;
                }

                bool isPlatform = GameTag.CompareTag(hit.collider, GameTags.Through);
                if (isPlatform)
                {
                    // 통과 발판은 아래로 내려올 때만 밟힌다
                    if (directionY > 0f || hit.distance == 0f)
                    {
                        continue;
                    }
                    if (_isIgnorePlatform || _isFallingThroughPlatform)
                    {
                        continue;
                    }
                }

                // Example: falling by 0.5 with skinWidth 0.015 and a floor hit at 0.2 leaves
                // displacement.y at -0.185, stopping one skin width above the floor.
                displacement.y = (hit.distance - skinWidth) * directionY;
                rayLength = hit.distance;

                if (directionY < 0f)
                {
                    _isGrounded = true;
                    if (isPlatform)
                    {
                        _isOnPlatform = true;
                    }
                    if (GameTag.CompareTag(hit.collider, GameTags.Slippery))
                    {
                        _isSlippery = true;
                    }
                }
                else
                {
                    _isCelling = true;
                }
            }
        }

        private void CheckFrontGround()
        {
            // Each origin sits outside the bounds by FrontGroundOffset plus the skin width, so the
            // ray tests ground just past that edge rather than under the body.
            Vector2 leftOrigin = raycastOrigins.bottomLeft + Vector2.left * (FrontGroundOffset + skinWidth);
            Vector2 rightOrigin = raycastOrigins.bottomRight + Vector2.right * (FrontGroundOffset + skinWidth);

            _isFrontLeftGround = CheckGround(leftOrigin);
            _isFrontRightGround = CheckGround(rightOrigin);
        }

        private bool CheckGround(Vector2 origin)
        {
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, FrontGroundDistance + skinWidth, CollisionMask);
            if (hit.collider == null)
            {
                return false;
            }
            // Through platforms count as ground unless platforms are being ignored.
            if (_isIgnorePlatform && GameTag.CompareTag(hit.collider, GameTags.Through))
            {
                return false;
            }
            return true;
        }
    }
}
