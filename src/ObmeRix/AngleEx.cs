using UnityEngine;

namespace ObmeRix
{
    //
    // 2D 각도(도) 도우미. 0도 = 오른쪽, 반시계 방향.
    //
    public static class AngleEx
    {
        /// <summary>
        /// from 에서 to 로 향하는 각도. -180 ~ 180
        /// </summary>
        public static float ToAngle(Vector3 from, Vector3 to)
        {
            Vector3 direction = to - from;
            // Atan2 gives -180 to 180. A target up-right gives 45; one down-left gives -135.
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// 방향의 각도. 0 ~ 360
        /// </summary>
        public static float ToAngle(Vector2 direction)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Negative angles are shifted into 0 to 360, e.g. -90 becomes 270.
            if (angle < 0f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// 각도의 단위 방향 벡터
        /// </summary>
        public static Vector3 ToVector3(float angle)
        {
            float radian = angle * Mathf.Deg2Rad;
            // z is always 0, so the vector lies in the 2D plane.
            return new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0f);
        }

        /// <summary>
        /// self 가 target 을 바로 가리키도록 회전합니다. 왼쪽을 보고 있으면(부모가 뒤집힘) 각도를 좌우 반전합니다.
        /// </summary>
        public static void RotateImmediateToTarget(Transform self, Transform target, bool facingRight)
        {
            if (self == null || target == null)
            {
                return;
            }

            float angle = ToAngle(self.position, target.position);
            if (!facingRight)
            {
                // The angle is mirrored for a flipped parent. A target at 135 degrees becomes 45
                // locally and ends up pointing at 135 in world space.
                angle = 180f - angle;
            }
            // Local rotation is used so the parent's flip is applied on top of it.
            self.localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }
}
