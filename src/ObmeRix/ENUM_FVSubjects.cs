namespace ObmeRix
{
    /// <summary>
    /// 강제 이동(FV)의 주체
    /// </summary>
    public enum FVSubjects
    {
        /// <summary>
        /// None takes the implicit value 0, so an unset subject is None.
        /// </summary>
        None,
        Owner,                          // 자신의 행동으로 움직임 (돌진, 점프 등)
        Target,                         // 공격을 받아 움직임 (넉백 등)
    }
}
