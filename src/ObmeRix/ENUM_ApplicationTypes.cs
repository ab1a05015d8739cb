namespace ObmeRix
{
    // 같은 버프/스택이 다시 적용될 때의 처리 방식
    public enum ApplicationTypes
    {
        /// <summary>
        /// Overlap is 0, the default, so an unset field overlaps.
        /// </summary>
        Overlap = 0,    // 덮어씌움 (중첩, 레벨업)
        Ignore,         // 무시 (새로 시작)
    }
}
