namespace ObmeRix
{
    /// <summary>
    /// ProjectileTypes에 대해 정의합니다.
    /// </summary>
    public enum ProjectileTypes
    {
        None = 0,
        /// <summary>
        /// These names line up with DestroyWithAttack, DestroyWithAnother and DestroyWithReturn in
        /// ProjectileResults.
        /// </summary>
        Attack = 1,
        Another = 2,
        Return = 3,
    }
}
