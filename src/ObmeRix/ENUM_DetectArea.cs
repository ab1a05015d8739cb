namespace ObmeRix
{
    // 탐지 범위 Enum(형태)
    public enum DetectAreaTypes
    {
        None = 0,

        /// <summary>
        /// Arc is 1, Circle 2 and Box 3; None (0) is the default and names no shape.
        /// </summary>
        Arc,            // 부채꼴
        Circle,         // 원
        Box,            // 상자
    }
}
