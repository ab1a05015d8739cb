/*
 * Shifts each direct child of this object in world space by OffsetPosition whenever ApplyOffset is
 * called; deeper descendants move only with their parents.
 */
using UnityEngine;


namespace ObmeRix
{
    public class ObjectOffsetPosition : MonoBehaviour
    {
        public Vector3 OffsetPosition;

        /// <summary>
        /// 포지션 일괄 조정
        /// </summary>
        public void ApplyOffset()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).transform.position += OffsetPosition;
            }
        }
    }
}
