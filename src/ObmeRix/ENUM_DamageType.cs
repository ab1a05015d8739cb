namespace ObmeRix
{
    public enum DamageTypes
    {
        None = 0,
        /// <summary>
        /// Implicit values run from Melee 1 through Hyper 6, and None stays 0 as the default.
        /// </summary>
        Melee,      // 근접            
        Projectile, // 원격
        Burn,       // 화상
        Bleeding,   // 출혈
        Poisoning,  // 중독
        Hyper,      // 초월
    }
}
