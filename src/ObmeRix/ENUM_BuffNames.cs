namespace ObmeRix
{
    /// <summary>
    /// Values are implicit and the headings reserve no ranges. BrokenBeatBullets is 42 here but 9
    /// in GearNames, so map the two by name, never by casting.
    /// </summary>
    public enum BuffNames
    {
        None = 0,

        // # PLAYER
        PlayerBarrier,                      // 플레이어 방어막
        PlayerCharge,                       // 차지 중
        PlayerSkill,                        // 궁극기 사용 중
        Invulnerability,                    // 무적
        InvulnerabilityOnPlayerDamage,      // 피격 후 무적
        Resurrection,                       // 부활
        ResurrectionInvulnerability,        // 부활 후 무적
        Revive,                             // 되살아남
        ReviveInvulnerability,              // 되살아난 후 무적
        MainWeaponDeprivation,              // 주무기 박탈
        EasyMode,                           // 쉬운 모드

        // # STATE EFFECT
        ElectricShock,                      // 감전
        IgnitionBurn,                       // 점화 화상
        Frozen,                             // 빙결
        Frozen100,                          // 빙결 (100%)
        DeadlyPoison,                       // 맹독
        StateEffectImmunity,                // 상태이상 면역
        MonsterRigidity,                    // 몬스터 경직
        MonsterRigidityByGun,               // 몬스터 경직 (총)
        MonsterCleanse,                     // 몬스터 정화

        // # RISK TRAIT
        DeathDefiance,                      // 사신의 선고 (죽음의 두려움 모름)
        UndyingRage,                        // 죽음 거부 (불굴의 분노)

        // # ELITE
        EliteAttackSpeed,                   // 정예 공격 속도
        EliteMoveSpeed,                     // 정예 이동 속도
        EliteDamageReduction,               // 정예 피해 감소
        EliteBarrier,                       // 정예 방어막
        ResistanceElectric,                 // 전기 저항
        ResistanceIgnition,                 // 점화 저항
        ResistanceFrozen,                   // 냉각 저항

        // # BARRIER
        TopBlade5Barrier,                   // 탑블레이드 5단계 방어막
        FrozenWeapon_Enhanced_B3,           // 냉각 무기 강화 B3 방어막
        FrostBarrier,                       // 서리의 결계
        EnergyBarrier,                      // 에너지 방어막
        ActivateDoomBarrier,                // 둠 방어막

        // # COOKING
        Cooking_Heal,                       // 요리 회복

        // # STAGE DIFFICULTY
        StageDifficultyAmountOfGemDropped,  // 보석 드랍량
        StageDifficultyAmountOfCoinDropped, // 코인 드랍량
        StageDifficultyAmountOfChipDropped, // 칩 드랍량
        StageDifficultyEliteAttackDamage,   // 정예 몹 공격력
        StageDifficultyBossAttackDamage,    // 보스 몹 공격력
        /// <summary>
        /// The stage difficulty buffs run from 36 to 41.
        /// </summary>
        StageDifficultyMaxHealth,           // 최대 체력

        // # GEAR
        BrokenBeatBullets,
        BrokenBeatMelee,
        BrokenFogFingers,
        BrokenFogGuardian,
        HealthElixir,
        PowerElixir,
        MasterElixir,
        LuckyDice,
        CursedDice,
        BloodPact,
        GlassCannon,
        Overheat,
        LimitationBooster,
        // # TRAIT
        TraitNormalAttack,                  // 특성 일반 공격력
        TraitSkillAttack,                   // 특성 스킬 공격력
        TraitAttackSpeed,                   // 특성 공격 속도
        TraitRuthless,                      // 특성 무자비
        TraitSnatch,                        // 특성 보석 획득
        TraitPenetration,                   // 특성 보호막 관통
        TraitFinishing,                     // 특성 마무리 일격
        TraitAcceleration,                  // 특성 이동 속도
        TraitMeleeWeaponDefense,            // 특성 근거리 방어
        TraitBoostingHealth,                // 특성 체력 상승
        TraitRangeWeaponDefense,            // 특성 원거리 방어
        TraitResurrection,                  // 특성 부활 체력
        TraitBattleStance,                  // 특성 추가 대시
        TraitPredator,                      // 특성 포식자
        TraitHumility,                      // 특성 겸손
        TraitVitality,                      // 특성 회복량
        TraitConcentration,                 // 특성 집중
        TraitCoreTypeChanger,               // 특성 코어 속성 변경
        TraitDeception,                     // 특성 기만
        TraitJackInTheBox,                  // 특성 깜짝 상자
        TraitCoreUpgrade,                   // 특성 코어 업그레이드
        TraitGearUpgrade,                   // 특성 기어 업그레이드
        TraitLegendaryGuardian,             // 특성 코어 갱신
        TraitEnergyBoosting,                // 특성 에너지 부스팅
        TraitSubWeaponUpgrade,              // 특성 보조 무기 업그레이드
        TraitLegendaryHunter,               // 특성 전설의 사냥꾼
        TraitCoreHacking,                   // 특성 코어 해킹
        TraitBoxHacking,                    // 특성 박스 해킹
        // # CORE
        CoreQuickHealing,
        CoreHealing,
        CoreStrengthenStamina,
        CoreCompoundReinforcement,
        CoreEnergyReinforcement,
        // # COOKING
        Cooking_MaxHealth,
        Cooking_MaxMana,
        Cooking_AttackDamage,
        Cooking_CriticalDamage,
        Cooking_CriticalChance,
        Cooking_HealPower,
        // # ENHANCE
        Enhance_ChainGrinder,
        /// <summary>
        /// The Enhance_ group counts on from Enhance_ChainGrinder = 94. It shares no values with
        /// EnhanceNames, where ChainGrinder is 10011101.
        /// </summary>
        Enhance_ChainRake,
        Enhance_TopBlade,
        Enhance_Riptide,
        Enhance_SpinAxeDash,
        Enhance_GunNormalAttack,
        Enhance_GunChargeAttack,
        Enhance_GunSkillAttack,
        Enhance_BladeNormalAttack,
        Enhance_BladeChargeAttack,
        Enhance_BladeSkillAttack,
        // # WEAPON PASSIVE
        WeaponPassive_PowerfulStrength,
        WeaponPassive_CriticalChain,
        WeaponPassive_EnergySteal,
        WeaponPassive_AcceleratedCharge,
        WeaponPassive_EnhancedCharging,
        WeaponPassive_TripleArcAxe,
        WeaponPassive_GiantAxe,
        WeaponPassive_BrutalShooting,
        WeaponPassive_CalmShooting,
        WeaponPassive_Chasing,
        WeaponPassive_BiogenicAbsorption,
        WeaponPassive_GunPassive5,
        WeaponPassive_Cleave,
        WeaponPassive_ClarityOfMind,
        WeaponPassive_Haste,
        WeaponPassive_LongTermInvestment,
        WeaponPassive_BountyHunter,
        WeaponPassive_GreedyForMaterials,
        WeaponPassive_Adrenaline,
        WeaponPassive_SurvivalOfTheFittest,
        /// <summary>
        /// ScrewBlow is 125. Appending after it leaves every existing value unchanged.
        /// </summary>
        WeaponPassive_ScrewBlow,
    }
}
