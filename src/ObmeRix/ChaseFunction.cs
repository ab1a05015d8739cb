/*
 * Finds every collider on the masked layers between Owner and Target by casting a 2D ray from
 * Owner toward Target.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 추격 함수
    /// 
    /// 오너가 타겟을 추격합니다.
    /// </summary>
    public class ChaseFunction : XBehaviour
    {
        public Transform Owner = null;
        public Transform Target = null;

        private void CalculateDirectionToTarget()
        {
            Vector3 direction = Target.position - Owner.position;
            Vector3 normalize = VectorEx.Normalize(direction);
            float distance = direction.magnitude;

            // The ray length equals the distance to Target, so colliders beyond Target are not
            // returned.
            RaycastHit2D[] hits = Physics2D.RaycastAll(Owner.position, normalize, distance, 256);
            if (hits != null)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                }
            }
        }

    }
}
