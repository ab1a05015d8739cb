/*
 * Computes where edge raycasts start and how far apart they are for a BoxCollider2D.
 * UpdateRaycastOrigins writes the four corners of the collider's world-space bounds, pulled in by
 * skinWidth, into raycastOrigins. CalculateRaySpacing, run once at OnStart, derives ray counts and
 * spacings from the same inset size. Both methods look up the collider themselves if it is still
 * unassigned, and do nothing when none is found.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// BoxCollider2D의 가장자리에서 광선(Raycast)을 쏘기 위한 기반 클래스
    /// 충돌 영역을 skinWidth 만큼 안쪽으로 줄인 네 꼭지점(raycastOrigins)과 광선 간격을 계산합니다.
    /// </summary>
    public class RaycastController : XBehaviour
    {
        public const float DISTANCE_BETWEEN_RAYS = 0.25f;

        public BoxCollider2D boxCollider;

        public float skinWidth = 0.015f;

        [HideInInspector]
        public int horizontalRayCount;
        [HideInInspector]
        public int verticalRayCount;

        [HideInInspector]
        public float horizontalRaySpacing;
        [HideInInspector]
        public float verticalRaySpacing;

        public RaycastOrigins raycastOrigins;

        protected override void OnInit()
        {
            base.OnInit();

            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider2D>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            CalculateRaySpacing();
        }

        /// <summary>
        /// 현재 충돌 영역으로 광선의 시작점을 갱신합니다.
        /// </summary>
        public void UpdateRaycastOrigins()
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    return;
                }
            }

            Bounds bounds = boxCollider.bounds;
            // Each corner moves skinWidth inward on both axes, so the origins sit inside the
            // collider bounds.
            Vector2 min = new Vector2(bounds.min.x + skinWidth, bounds.min.y + skinWidth);
            Vector2 max = new Vector2(bounds.max.x - skinWidth, bounds.max.y - skinWidth);

            raycastOrigins.bottomLeft = new Vector2(min.x, min.y);
            raycastOrigins.bottomRight = new Vector2(max.x, min.y);
            raycastOrigins.topLeft = new Vector2(min.x, max.y);
            raycastOrigins.topRight = new Vector2(max.x, max.y);
        }

        /// <summary>
        /// 충돌 영역의 크기에 맞춰 광선의 개수와 간격을 계산합니다.
        /// </summary>
        public void CalculateRaySpacing()
        {
            if (boxCollider == null)
            {
                boxCollider = GetComponent<BoxCollider2D>();
                if (boxCollider == null)
                {
                    return;
                }
            }

            Bounds bounds = boxCollider.bounds;
            // Clamping at zero keeps a collider smaller than two skin widths from producing
            // negative extents.
            float width = Mathf.Max(0f, bounds.size.x - skinWidth * 2f);
            float height = Mathf.Max(0f, bounds.size.y - skinWidth * 2f);

            // Example: bounds of 1.03 by 0.53 with skinWidth 0.015 give width 1.0 and height 0.5.
            // That makes horizontalRayCount max(2, round(2)) = 2 and verticalRayCount round(4) =
            // 4. The floor of 2 keeps the divisors below at least 1.
            horizontalRayCount = Mathf.Max(2, Mathf.RoundToInt(height / DISTANCE_BETWEEN_RAYS));
            verticalRayCount = Mathf.Max(2, Mathf.RoundToInt(width / DISTANCE_BETWEEN_RAYS));

            // Spacing spreads the rays from one edge to the other: in the example, 0.5 / 1 = 0.5
            // for horizontal rays and 1.0 / 3 ≈ 0.333 for vertical rays.
            horizontalRaySpacing = height / (horizontalRayCount - 1);
            verticalRaySpacing = width / (verticalRayCount - 1);
        }

        public struct RaycastOrigins
        {
            public Vector2 topLeft;
            public Vector2 topRight;
            public Vector2 bottomLeft;
            public Vector2 bottomRight;
        }
    }
}
