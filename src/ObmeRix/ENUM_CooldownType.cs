namespace ObmeRix
{
    public enum CooldownTypes
    {
        None = 0, // 사용 안함 내부용

        // 코어 액션 활성화 및 일부 쿨다운에 사용하는 동작
        Activated, // 활성화
        AnimationExit, // 애니메이션 리커버리(출구) 기점

        /// <summary>
        /// All is 3, after Activated (1) and AnimationExit (2).
        /// </summary>
        All, // 전체
    }
}
