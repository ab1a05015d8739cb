using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 부모를 따라 다니는 이펙트가 몇 번째인지에 따라 정해진 자리에 놓이게 한다. (충전 이펙트 등)
    /// </summary>
    public class VFXFollowObject : XBehaviour
    {
        public Vector3[] Offsets;               // 순서별 부모로부터의 위치

        public int OffsetIndex;

        /// <summary>
        /// index 번째 자리로 옮긴다. 자리보다 많으면 처음부터 다시 돈다.
        /// </summary>
        public void SetOffset(int index)
        {
            OffsetIndex = index;

            if (Offsets == null || Offsets.Length == 0)
            {
                return;
            }

            // Wraps around: with 3 offsets, index 4 uses Offsets[1]. OffsetIndex is stored even
            // when there are no offsets.
            localPosition = Offsets[index % Offsets.Length];
        }
    }
}
