namespace ObmeRix
{
    /// <summary>
    /// Proportional Type들에 대해 정의합니다.
    /// 백분율 수치 계산을 해야할때 사용합니다.
    /// </summary>
    public enum ProportionalTypes
    {
        /// <summary>
        /// Each member names the quantity a percentage is taken of. MissingHealthOfTarget is
        /// derived from two others: 1000 max and 650 current give 350.
        /// </summary>
        None = 0,

        /// <summary>
        /// 데미지 수치
        /// </summary>
        Damage = 1,

        /// <summary>
        /// 공격자의 최대 체력의 누적 백분율
        /// </summary>
        MaxHealthOfAttacker = 2,

        /// <summary>
        /// 공격자의 현재 체력의 누적 백분율
        /// </summary>
        CurrentHealthOfAttacker = 3,

        /// <summary>
        /// 타겟의 최대 체력 수치
        /// </summary>
        MaxHealthOfTarget = 4,

        /// <summary>
        /// 타겟의 현재 체력 수치
        /// </summary>
        CurrentHealthOfTarget = 5,

        /// <summary>
        /// 최대 마나 수치
        /// </summary>
        MaxMana = 6,

        /// <summary>
        /// 현재 마나 수치
        /// </summary>
        CurrentMana = 7,

        /// <summary>
        /// 최대 보호막 수치
        /// </summary>
        MaxBarrier = 8,

        /// <summary>
        /// 현재 보호막 수치
        /// </summary>
        CurrentBarrier = 9,

        /// <summary>
        /// 적중 횟수
        /// </summary>
        Hitmark = 10,

        /// <summary>
        /// 첫 공격 데미지 수치
        /// </summary>
        FirstAttack = 11,

        /// <summary>
        /// 통상 공격 데미지 수치
        /// </summary>
        NormalAttack = 12,

        /// <summary>
        /// 스킬 공격 데미지 수치
        /// </summary>
        SkillAttack = 13,

        /// <summary>
        /// 대쉬 공격 데미지 수치
        /// </summary>
        DashAttack = 14,

        /// <summary>
        /// 버프에 의한 추가 공격 데미지 수치
        /// </summary>
        BuffDamage = 15,

        /// <summary>
        /// 상실한 체력 수치, MaxHealth - CurrentHealth
        /// </summary>
        MissingHealthOfTarget = 16,

        /// <summary>
        /// 플레이어 통상 공격 백 분율
        /// </summary>
        PlayerNormalAttack = 17,

        /// <summary>
        /// 플레이어 스킬 공격 백 분율
        /// </summary>
        PlayerSkillAttack = 18,

        /// <summary>
        /// 플레이어 보조무기 공격 백 분율
        /// </summary>
        PlayerSubWeapon = 19,

        /// <summary>
        /// StatOfAttacker holds the highest value, 20, so a new source should take 21 and leave
        /// every earlier number unchanged.
        /// </summary>
        StatOfAttacker = 20,
    }
}
