namespace ObmeRix
{
    /// <summary>
    /// Byte-backed with every value implicit, the enum runs 0 to 148 in declaration order, which
    /// leaves room up to 255. Inserting an entry anywhere shifts every later core, including the
    /// whole Ignition, Frozen, Gear, complex and Wind blocks.
    /// </summary>
    public enum CoreNames : byte
    {
        None = 0,

        #region Electric Core
        /// <summary>
        /// Each element core opens with the same nine weapon tiers, so offsets match across cores:
        /// _B = _A + 1, _Enhanced_A2 = _A + 3 and _Enhanced_A3 = _A + 6. Electric _A is 1, Ignition
        /// _A is 40 and Frozen _A is 78.
        /// </summary>
        ElectricWeapon_A,
        ElectricWeapon_B,
        ElectricWeapon_C,
        ElectricWeapon_Enhanced_A2,
        ElectricWeapon_Enhanced_B2,
        ElectricWeapon_Enhanced_C2,
        ElectricWeapon_Enhanced_A3,
        ElectricWeapon_Enhanced_B3,
        ElectricWeapon_Enhanced_C3,
        // # HYPER
        ElectricWeaponCoreDamage1,          // 일반공격 전기 피해 증가
        ElectricWeaponCoreDamage2,          // 강공격 전기 피해 증가
        ElectricWeaponNormalAttack,         // 일반 공격
        ElectricWeaponSkillAttack,          // 스킬 어택(차지어택,스킬공격,돌진공격의 마지막)

        // # PASSIVE
        ElectricDashAttack,                 // 번개 돌진 어택 EXP
        DischargeDash,                      // 방전 대쉬 DAP

        // # ACTIVE
        ElectricThunder,                    // 번개 낙하 AJA
        ElectricRevenge,                    // 번개 복수 ACA

        // # SKILL
        ShockGrenade,                       // 충격수류탄
        ElectricCombo,                      // 번개 연쇄 (체인라이트닝 관련)
        ConductiveWeapon,                   // # ELECTRIC - 전기 전도 무기 (침묵 제거)
        VoltageEnhancement,                 // # ELECTRIC - 전압 강화 (월단/회전)
        ElectricModule,                     // # ELECTRIC - 전기 모듈 (소모품)
        ElectricCharging,                   // # ELECTRIC - 전기 차지
        ElectronicCannon,                   // # ELECTRIC - 전자포
        ChainLightningSpread,               // # ELECTRIC - 연쇄 번개 확산
        TargetThunder,                      // # ELECTRIC - 타겟 번개
        ChainLightningUpgrade,              // # ELECTRIC - 연쇄 번개 강화
        ElectricThunderStorm,               // # ELECTRIC - 번개 폭풍
        Electricshock,                      // # ELECTRIC - 전기 충격
        ElectricEmission,                   // # ELECTRIC - 전기 방출
        ElectricGroundedCurrent,            // # ELECTRIC - 접지 전류
        LightningSpear,                     // # ELECTRIC - 번개 창
        /// <summary>
        /// Each X_Enhanced skill sits directly after X, one higher, e.g. LightningSpear 32 and
        /// LightningSpear_Enhanced 33.
        /// </summary>
        LightningSpear_Enhanced,            // # ELECTRIC - 번개 창 강화
        CurrentStorm,                       // # ELECTRIC - 전류 폭풍
        CurrentStorm_Enhanced,              // # ELECTRIC - 전류 폭풍 강화
        ElectricBullet,                     // # ELECTRIC - 전류 탄환
        ElectricBullet_Enhanced,            // # ELECTRIC - 전류 탄환 강화
        CurrentMine,                        // # ELECTRIC - 전류 기뢰
        CurrentMine_Enhanced,               // # ELECTRIC - 전류 기뢰 강화
        #endregion

        #region Ignition Core
        /// <summary>
        /// Ignition spans 40 to 77 (38 entries), one fewer than Electric's 39, so no fixed stride
        /// separates the core blocks.
        /// </summary>
        IgnitionWeapon_A,
        IgnitionWeapon_B,
        IgnitionWeapon_C,
        IgnitionWeapon_Enhanced_A2,
        IgnitionWeapon_Enhanced_B2,
        IgnitionWeapon_Enhanced_C2,
        IgnitionWeapon_Enhanced_A3,
        IgnitionWeapon_Enhanced_B3,
        IgnitionWeapon_Enhanced_C3,
        // # HYPER
        IgnitionWeaponCoreDamage1,          // 일반공격 화염 피해 증가
        IgnitionWeaponCoreDamage2,          // 강공격 화염 피해 증가
        IgnitionWeaponNormalAttack,         // 일반 공격
        IgnitionWeaponSkillAttack,          // 스킬 어택(차지어택,스킬공격,돌진공격의 마지막)

        // # PASSIVE
        IgnitionStrike,                     // 발화 일격 (콤보 0.? 초과시 1회성 데미지 증가 효과)
        Blaze,                              // 이그니션 문양 (발화 관련 스킬 적중시 해당킬 리셋)
        FlameThrower,                       // 불꽃 방사기   IEX
        Heating,                            // 발화          IDO

        // # ACTIVE
        ThermalAmplification,               // 열 증폭 IAU
        IgnitionAugment,                    // 발화 증가 ICB x2
        ChainExplosion,                     // 염쇄 폭발 IAU
        Combustion,                         // 연소

        // # SKILL
        FlameCannon,                        // 화염포
        /// <summary>
        /// GuidedFlameMissileSkill (62) and GuidedFlameMissile (66) are separate values with the
        /// same label.
        /// </summary>
        GuidedFlameMissileSkill,            // 유도 화염 미사일
        IgnitionAccerateExplosion,          // 점화 가속 폭발
        EternalFlame,                       // 불멸의 화염
        /// <summary>
        /// This FlareBlitz is 65 and has no numeric link to CharacterTrailNames.FlareBlitz (2004).
        /// </summary>
        FlareBlitz,                         // 플레어 블리츠(관통 유도 불꽃 공격)
        GuidedFlameMissile,                 // 유도 화염 미사일
        RageFlame,                          // 분노의 불꽃
        Lavaruption,                        // 용암폭발
        Fireballlauncher,                   // 화염구투사체
        FireSpear,                          // Fire Spear     창조하는 불꽃            발사형 불창
        FireSpear_Enhanced,                 // Fire Spear     창조하는 불꽃            강화(범위 증가/내려찍기)
        FlameWhirlwind,                     // Flame Whirlwind     돌진하는 불꽃        발사형 회오리
        FlameWhirlwind_Enhanced,            // Flame Whirlwind     돌진하는 불꽃        강화(바닥에서만/길어짐/하강)
        AutoIgnitionExplosion,              // 자동 점화폭발 (공격시 자동 발사)         기본폭발수정/재활성화(폭발 이펙트 출력)
        AutoIgnitionExplosion_Enhanced,     // 자동 점화폭발 (공격시 자동 발사)         강화(다단 발사)
        IgnitionBomb,                       // 점화 폭발물
        IgnitionBomb_Enhanced,              // 점화 폭발물     강화(체이닝?)
        #endregion

        #region Frozen Core
        /// <summary>
        /// Frozen spans 78 to 119, the largest element block at 42 entries.
        /// </summary>
        FrozenWeapon_A,
        FrozenWeapon_B,
        FrozenWeapon_C,
        FrozenWeapon_Enhanced_A2,
        FrozenWeapon_Enhanced_B2,
        FrozenWeapon_Enhanced_C2,
        FrozenWeapon_Enhanced_A3,
        FrozenWeapon_Enhanced_B3,
        FrozenWeapon_Enhanced_C3,
        // # HYPER
        FrozenWeaponCoreDamage1,            // 일반공격 냉각 피해 증가
        FrozenWeaponCoreDamage2,            // 강공격 냉각 피해 증가
        FrozenWeaponNormalAttack,           // 일반 공격
        FrozenWeaponSkillAttack,            // 스킬 어택(차지어택,스킬공격,돌진공격의 마지막)

        // # PASSIVE
        FrozenFrostArrow,                   // 냉각 화살
        FrostSpear,                         // 서리의 창

        // # ACTIVE
        FrostStorm,                         // 서릿발 폭풍 FEX
        FrozenDashAttack,                   // 동결 돌진 공격    EDO

        // # SKILL
        IceShard,                           // 얼음 파편
        FrostBarrier,                       // 서리의 결계
        ColdArmor,                          // 한랭 갑주
        IceWall,                            // 냉각 방벽
        FrozenMark,                         // 서리 낙인
        FrostWeakening,                     // 서리 약화
        FreezingBurst,                      // 냉각폭발
        Frostbite,                          // 동상
        FreezeExecute,                      // 냉관처형(화상? 기뢰?)
        ColdCauterization,                  // 냉각 소작
        Frostiness,                         // 냉각
        DiveFrostExplosion,                 // 다이브 서리 폭발
        EnhancedFrostArrow,                 // 강화 서리 화살
        FrozenGlacialArrow,                 // 동결 빙하 관통 화살
        ThrowSpear,                         // 투창
        EnhancedStorm,                      // 강화 폭풍
        Bllizard,                           // 눈보라
        AutoColdBlast,                      // 자동 한파
        AutoColdBlast_Enhanced,             // 자동 한파 강화
        FrostBomb,                          // 냉각 폭발물
        FrostBomb_Enhanced,                 // 냉각 폭발물 강화
        ColdBomb,                           // 냉각기뢰 
        ColdBomb_Enhanced,                  // 냉각기뢰 강화

        Frostfoot,                          // 동상걸린 발    - 체인톱 강공격
        Frostfoot_Enhanced,                 // 동상걸린 발 강화 - 동상 강화 - 체인톱 강공격 강화    
        #endregion

        #region Gear Core
        // # GEAR
        QuickHealing,                       // 치유(퀵슬롯으로 이동)
        /// <summary>
        /// Gear cores run from QuickHealing (120) to Barrier (125).
        /// </summary>
        Healing,                            // 치료(HP회복 감소 -> 고속치료로 변경)
        StrengthenStamina,                  // 스태미나 강화
        CompoundReinforcement,              // 복합적 강화
        EnergyReinforcement,                // 에너지 강화
        Barrier,                            // 방어막
        #endregion

        #region Battle Administrator Core
        // # COMPLEX
        IgnitionFrozen,                     // 점화 냉각     
        /// <summary>
        /// Complex cores cover both orders of each pair at 126 to 137, so IgnitionFrozen (126) and
        /// FrozenIgnition (127) are distinct values.
        /// </summary>
        FrozenIgnition,                     // 냉각 점화
        IgnitionGaleforce,                  // 점화 폭풍     
        GaleforceIgnition,                  // 폭풍 점화     
        IgnitionElectric,                   // 점화 발전     
        ElectricIgnition,                   // 발전 점화   
        FrozenGaleforce,                    // 냉각 폭풍
        GaleforceFrozen,                    // 폭풍 냉각     
        FrozenElectric,                     // 냉각 발전     
        ElectricFrozen,                     // 발전 냉각     
        GaleforceElectric,                  // 폭풍 발전     
        ElectricGaleforce,                  // 발전 폭풍    
        #endregion

        #region Wind Core
        // # WIND
        WindWeapon,                         // 파괴자 회오리

        // # PASSIVE
        HurricaneDrill,                     // 허리케인 드릴
        /// <summary>
        /// Wind runs from WindWeapon (138) to WindBlade (148) and has one weapon entry instead of
        /// nine tiers, so 148 is the last value in the enum.
        /// </summary>
        QuickAttack,                        // 신속 공격
        Quickmove,                          // 빠른기동 회피
        QuickSkill,                         // 신속 스킬
        Tornado,                            // 돌개바람
        Continuousdash,                     // 연속 대시

        // # ACTIVE
        AutoEnergyCharge,                   // 자동 에너지 충전
        VortexOfDestruction,                // 파괴의 소용돌이

        // # SKILL
        WindArrow,                          // 회오리 화살
        WindBlade,                          // 회오리 검기
        #endregion
    }
}
