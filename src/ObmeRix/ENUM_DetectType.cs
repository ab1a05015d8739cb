namespace ObmeRix
{
    // 동작 대상 탐지 타입 Enum
    public enum DetectTypes
    {
        None = 0,

        /// <summary>
        /// All is 1 and Target is 4; default(DetectTypes) is None (0).
        /// </summary>
        All,        // 전체 (동작 대상과 관련 없이 무조건 전체)      - 가까운 것 우선(디폴트), 우선순위 추가 필요
        Forward,    // 정면 (동작 대상을 바라보는 방향을 기준으로)   - 가까운 것 우선, 각도 적용
        Backward,   // 역방향 (동작 대상을 바라 보는 역방향 기준으로) - 가까운 것 우선, 각도 적용
        Target,     // 지정된 대상(혹은 특정 조건의 대상)을 타겟으로
    }
}
