namespace ObmeRix
{
    public enum CharacterFXTypes
    {
        /// <summary>
        /// Group bases are spaced 100 apart (100, 1000, 1100 to 1400, then 101100 to 101400), and
        /// members count up by one from their base. A group therefore holds at most 99 entries
        /// before it reaches the next base, and C# accepts the duplicate value without complaint.
        /// </summary>
        None        = 0,

        // @ 공통
        Common      = 100,
        GroundSpark1,   // 땅에 튀기는 스파크1
        GroundSpark2,   // 땅에 튀기는 스파크2

        // @ 캐릭터
        Character       = 1000,
        Spawn,  // 스폰
        Despawn,    // 사라짐

        // @ 캐릭터 액션
        Walk    = 1100,
        Run,
        Jump,
        Landing,
        PowerLanding,
        KnockbackGround,    // 땅에서 넉백

        // @ 캐릭터 피격
        CharacterDamage = 1200,
        Damage,
        PowerDamage,
        Defance,
        Dodge,
        Die,
        ExplosionStart, // 폭발 시작
        ExplosionEnd,   // 폭발 마무리

        // @ 캐릭터 능력
        CharacterAbility    = 1300,
        Dash,
        DashDust,   // 대시 먼지
        DashIllusion,   // 대시 잔상
        WallSliding,    // 벽 슬라이딩
        Parrying,   // 패링 반응
        DiveJump,   // 다이브 점프 반응
        DiveAttack, // 다이브 어택
        SubWeapon,  // 보조 무기
        SubWeaponDamage,    // 보조 무기 피격

        // @ 캐래터 기본 공격
        CharacterAttack = 1400,
        AttackReady,
        AirAttack,
        Attack,
        Fire,
        FireGunFront,   // 총구 앞 이펙트
        DashAttack,
        DashAttackEnd,  // 대시어택 -> 공격 연결 부분(임팩트)
        Reload,
        Overdrive,

#region Character of Weapon - 캐릭터의 일반 무기(궁극기E 포함)

        // @ 무기 (봉은 예외)
        Chainsaw = 101100,
        /// <summary>
        /// Weapon entries start at their base plus one: ChainsawAttackDamage = 101101 through
        /// PiercingWave = 101116.
        /// </summary>
        ChainsawAttackDamage,   // 체인톱 공격 피격 이펙트
        ChainsawPowerDamage,    // 체인톱 강공격 피격 이펙트
        ChainsawSkillDamage,    // 체인톱 궁극기 피격 이펙트
        ChainsawAirAttack,  // 체인톱 공중 공격
        ChainsawAttack, // 체인톱 일반 연속 공격
        ChainsawPowerAttack,    // 체인톱 강공격
        ChainsawEnhanceAttack,  // 체인톱 강화 연속 공격 (수리검!)
        ChainsawCharge, // 체인톱 차지 참
        ChainsawChargeAttack,   // 체인톱 차지 참 완료 -> 공격할때 대쉬참목
        ChainSawChargedBuff,    // 차지 버프 이펙트
        ChainsawSkill,  // 체인톱 궁극기
        Riptide,    // IGNITION : 그라인드 체인톱 스킬 문양
        SpinBlade,  // FROZEN : 그라인드 체인톱 스킬 문양
        ChainRake,  // ELECTRIC : 그라인드 체인톱 스킬 문양
        TopBlade,   // WIND : 그라인드 체인톱 스킬 문양
        PiercingWave,   // WIND : 그라인드 체인톱 스킬 문양

        // @ 무기 (봉 사용)
        Axe = 101200,
        AxeAttackDamage,    // 봉 공격 피격 이펙트
        AxePowerDamage, // 봉 강공격 피격 이펙트
        AxeSkillDamage, // 봉 궁극기 피격 이펙트
        AxeAirAttack,   // 봉 공중 공격
        AxeAttack,  // 봉 일반 연속 공격
        AxePowerAttack, // 봉 강공격
        AxeCharge,  // 봉 차지 찍기
        AxeChargeAttack,    // 봉 차지 찍기 공격
        AxeSkill,   // 봉 궁극기
        AxeSkillReceive,    // 봉 궁극기 텔레포트
        AxeSpinAxeDash, // 봉 궁극기 대쉬
        AxeSpinDisc,    // 봉 궁극기 스핀 이펙트

        // @ 무기 (총 사용)
        Gun = 101300,
        GunFireDamage,  // 총 공격 피격 이펙트
        GunPowerDamage, // 총 강공격 피격 이펙트
        GunSkillDamage, // 총 궁극기 피격 이펙트
        GunAirFire, // 총 공중 공격
        GunFire,    // 총 일반 연속 공격
        GunPowerFire,   // 총 강공격
        GunCharge,  // 총 차지 쏘기
        GunChargeFire,  // 총 차지 쏘기 공격
        GunSKillFire,   // 총 궁극기(분산사격)
        GunDiffusionFiring, // 총 궁극기 대쉬

        // @ 무기 (날 사용)
        Blade = 101400,
        BladeAirAttack, // 날 공중 공격
        BladeAttack,    // 날 일반 연속 공격
        BladePowerAttack,   // 날 강공격
        BladeCharge,    // 날 강공격 차지
        BladeChargeAttack,  // 날 강공격 차지 공격
        BladeSkill, // 날 궁극기
#endregion

        /// <summary>
        /// These sit outside the region but keep counting on from BladeSkill (101406), so GetCore =
        /// 101407 and Barrier = 101408. Adding a Blade entry above renumbers both.
        /// </summary>
        GetCore,    // 코어획득(패시브&액티브 공용)
        Barrier,    // 배리어
    }
}
