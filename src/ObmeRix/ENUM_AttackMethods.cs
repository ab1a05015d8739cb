namespace ObmeRix
{
    // 히트마크 공격 방식
    public enum AttackMethods
    {
        /// <summary>
        /// Groups reserve no value ranges. ProjectileNormal directly follows SubWeaponAttack as 7,
        /// so adding a weapon method shifts every later value.
        /// </summary>
        None = 0,

        // # WEAPON
        NormalAttack,               // 일반 공격
        ChargeAttack,               // 차지 공격
        SkillAttack,                // 궁극기
        Dash,                       // 돌진
        DashAttack,                 // 돌진 공격
        SubWeaponAttack,            // 보조 무기

        // # PROJECTILE
        ProjectileNormal,           // 일반 공격 발사체
        ProjectileCharge,           // 차지 공격 발사체
        ProjectileSkill,            // 궁극기 발사체
        ProjectileDash,             // 돌진 발사체
        ProjectileSubWeapon,        // 보조 무기 발사체

        // # RECOVERY
        Heal,                       // 체력 회복
        ProjectileHeal,             // 체력 회복 발사체
        RecoveryMana,               // 마나 회복
        ProjectileRecoveryMana,     // 마나 회복 발사체
        ReCharge,                   // 재충전

        // # SPECIAL
        BreakBarrier,               // 방어막 파괴
        BurnMana,                   // 마나 소각
        TrueDamage,                 // 고정 피해

        /// <summary>
        /// All is 20, an ordinary member rather than a combination of the others.
        /// </summary>
        All,                        // 전체
    }
}
