namespace ObmeRix
{
    // 히트마크 타수 (다단히트)
    public enum AttackHitTypes
    {
        /// <summary>
        /// None is 0 and the default. Single starts at 1.
        /// </summary>
        None = 0,

        Single,         // 단일 히트
        Continuous,     // 다단 히트 (Interval 마다)
        Collision,      // 충돌 시 히트
    }
}
