/*
 * Extension helpers for Unity vectors: component-by-component NaN checks and near-zero or near-one
 * checks, a facing-direction helper that forces the sign of x, and a manual normalization.
 */
using UnityEngine;


namespace ObmeRix
{
    public static class VectorEx
    {
        /// <summary>
        /// Returns true only when every component is NaN; the first component that is not NaN ends
        /// the check with false, so (NaN, 1) is not reported.
        /// </summary>
        public static bool IsNan(this Vector2 velocity)
        {
            if (!float.IsNaN(velocity.x)) { return false; }
            if (!float.IsNaN(velocity.y)) { return false; }

            return true;
        }

        public static bool IsNan(this Vector3 velocity)
        {
            if (!float.IsNaN(velocity.x)) { return false; }
            if (!float.IsNaN(velocity.y)) { return false; }
            if (!float.IsNaN(velocity.z)) { return false; }

            return true;
        }

        /// <summary>
        /// Mathf.Approximately allows a tiny tolerance, so a vector such as (1e-9, 0, 0) counts as
        /// zero.
        /// </summary>
        public static bool IsZero(this Vector3 velocity)
        {
            if (!Mathf.Approximately(0, velocity.x)) { return false; }
            if (!Mathf.Approximately(0, velocity.y)) { return false; }
            if (!Mathf.Approximately(0, velocity.z)) { return false; }

            return true;
        }

        public static bool IsOne(this Vector3 velocity)
        {
            if (!Mathf.Approximately(1, velocity.x)) { return false; }
            if (!Mathf.Approximately(1, velocity.y)) { return false; }

            return true;
        }

        public static bool IsZero(this Vector2 velocity)
        {
            if (!Mathf.Approximately(0, velocity.x)) { return false; }
            if (!Mathf.Approximately(0, velocity.y)) { return false; }

            return true;
        }

        public static bool IsOne(this Vector2 velocity)
        {
            if (!Mathf.Approximately(1, velocity.x)) { return false; }
            if (!Mathf.Approximately(1, velocity.y)) { return false; }

            return true;
        }

        /// <summary>
        /// Maps a facing flag to a unit X direction: true gives (1, 0, 0) and false gives (-1, 0,
        /// 0).
        /// </summary>
        public static Vector3 ToVector3(this bool facingRight)
        {
            return (facingRight) ? Vector3.right : Vector3.left;
        }

        /// <summary>
        /// Not an extension method, so it is called as VectorEx.ApplyFacingRight; it keeps y and
        /// sets x to |x| when facing right or to -|x| otherwise, so (-3, 2) facing right becomes
        /// (3, 2).
        /// </summary>
        public static Vector2 ApplyFacingRight(Vector2 vector, bool facingRight)
        {
            return facingRight
                ? new Vector2(Mathf.Abs(vector.x), vector.y)
                : new Vector2(-Mathf.Abs(vector.x), vector.y);
        }

        public static Vector3 ApplyFacingRight(this Vector3 vector, bool facingRight)
        {
            return facingRight
                ? new Vector3(Mathf.Abs(vector.x), vector.y)
                : new Vector3(-Mathf.Abs(vector.x), vector.y);
        }

        /// <summary>
        /// 해당 벡터를 정규화
        /// </summary>
        public static Vector2 Normalize(this Vector2 vector)
        {
            // Divides each component by the Euclidean length, so (3, 4) has length 5 and becomes
            // (0.6, 0.8); a zero vector divides 0 by 0 and yields NaN components, which IsNan then
            // reports.
            float distance = Mathf.Sqrt((vector.x * vector.x) + (vector.y * vector.y));

            return new Vector2(vector.x / distance, vector.y / distance);
        }

        public static Vector3 Normalize(this Vector3 vector)
        {
            float distance = Mathf.Sqrt((vector.x * vector.x) + (vector.y * vector.y));

            return new Vector3(vector.x / distance, vector.y / distance);
        }
    }
}
