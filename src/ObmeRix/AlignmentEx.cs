using UnityEngine;

namespace ObmeRix
{
    //
    // 가로 정렬 위치 계산.
    //
    public static class AlignmentEx
    {
        /// <summary>
        /// origin 을 기준으로 interval 간격의 가로 위치 count 개.
        /// Center: origin 이 가운데, Left: origin 에서 시작해 interval 방향으로, Right: origin 에서 끝나도록, None: 모두 origin.
        /// </summary>
        public static Vector3[] GetHorizontalPositions(Vector3 origin, ObjectAlignments alignment, float interval, int count)
        {
            // A count of zero or less gives an empty array, not null.
            if (count <= 0)
            {
                return new Vector3[0];
            }

            float start;
            switch (alignment)
            {
                case ObjectAlignments.Center:
                    // Centred example: count 3, interval 2 gives start -2 and x offsets -2, 0, 2.
                    start = -interval * (count - 1) * 0.5f;
                    break;

                case ObjectAlignments.Left:
                    start = 0f;
                    break;

                case ObjectAlignments.Right:
                    // Right example: count 3, interval 2 gives offsets -4, -2, 0, so the last one
                    // sits on origin.
                    start = -interval * (count - 1);
                    break;

                default:
                    // Covers None and any other value. Interval is forced to 0, so every position
                    // equals origin.
                    start = 0f;
                    interval = 0f;
                    break;
            }

            Vector3[] positions = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                // Only x varies; y and z are copied from origin.
                positions[i] = new Vector3(origin.x + start + interval * i, origin.y, origin.z);
            }
            return positions;
        }
    }
}
