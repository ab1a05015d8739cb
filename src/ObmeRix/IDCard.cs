using System;
using UnityEngine;

namespace ObmeRix
{
    public enum TalkTypes
    {
        TalkBox,
        SpeechBubble
    }

    public enum TargetSelections
    {
        None,
        SingleTarget,
        MultipleTarget,
        PriorityMultipleTarget,
    }

    /// <summary> 모든 텍스트들의 상태 </summary>
    public enum TextStates
    {
        Enabled,    // 해금상태
        Disabled,   // 잠금상태
        Locked,     // 읽지 않은
        Selected,   // 선택됨
    }

    /// <summary> 튜토리얼 </summary>
    public enum TutorialNames
    {
        None = 0,
        FirstDeath = 1,

        #region 마을(행크룸)
        EnterHankRoom = 111,
        #endregion

        #region 행크룸 - 재즈바
        EnterJazzBar = 211,

        // 암스트롱에 다가가기
        MeetArmstrong = 212,

        // 암스트롱 대화창 (어피니티 강화 알림)
        OpenDialogAffinity = 213,

        // 2-2의 단계 - 캐릭터 해금/스킨강화/특성진화 가능 조건 설명
        CharacterTrait = 214,

        // 2-3의 단계 - 재고 상인 '장고' 동료 이벤트 설명
        MeetDjango = 215,

        // 2-4의 단계 - '이오' 해금 조건 설명
        MeetEO = 216,

        // 3-0의 단계 - '잭' 해금 및 핸드건 설명
        MeetJack = 217,

        // 3-3의 단계 - 암스트롱 대화창 (캐릭터 특성 초기화 알림)
        OpenDialogTrait = 218,

        // 4-1의 단계 - 암스트롱 대화창 (장고 기어 교환 알림)
        OpenDialogDjangoGear = 219,
        #endregion

        #region 저항군 기동실
        // 무기고 방으로 가기
        EnterArmory = 311,

        // 저항군 무기상점인 '드루이드'로 가기
        MoveToUnderCityWeapon = 312,
        // 저항군 무기 장착하기
        EquipUnderCityMainWeapon = 313,
        // 첫 번째 무기의 패시브 설명 소개
        NoticeMainWeaponPassive = 314,

        // 무기 강화 대화
        OpenDialogWeaponEnhanceInArmory = 315,

        // 먼로 박사에게 다가가기
        MeetDoctorInArmory = 316,

        // 난이도 대화
        OpenDialogDifficulty = 317,

        // 할레이에게 다가가기
        MeetHaley = 318,
        #endregion

        #region 저항군 만남의 장소
        EnterMeetingPlace = 411,
        MeetUncleMax = 412,
        MeetIndiJones = 413,

        LimitationBoost = 414,
        ExchangeGear = 415,
        ExchangeCore = 416,
        MeetRandolph = 417,
        #endregion

        #region 저항군 - 혼카 정비 구역
        EnterHonkCar = 511,
        #endregion

        #region 강 건너 연구소 - 소피아 연구소
        EnterSophiaLaboratory = 611,
        #endregion

        #region 저항군 - 엥거 항공기
        WeaponEnhance = 711,
        HackRiskLevel = 712,
        GetOffAircraft = 713,
        MeetAngela = 714,
        #endregion

        #region  1 챕터 == 저항군 - 언더시티 행정구역
        EnterChapter1 = 1000,
        OperateTeleporter = 1012,
        BoardAircraft = 1041,
        KillMcgree = 1042,
        KillRatmotan = 1121,
        SelfDestructRatmotan = 1122, // (미사용)
        #endregion

        #region 2 챕터 == 모텔 102호
        EnterChapter2 = 2000,

        // 2-2-0 스테이지 클리어 암스트롱
        MeetArmstrongClearedStage200 = 2001,

        // 2-2-1 스테이지 진입 암스트롱
        MeetArmstrongClearedStage204 = 2002,

        // 2-2-2 스테이지 클리어 암스트롱
        MeetArmstrongClearedStage206 = 2003,

        // 2-3 스테이지 클리어 암스트롱
        MeetArmstrongClearedStage212 = 2004,

        KillCharlotte = 2040,
        PickupBluePrint = 2041,
        LookInsideResearcher = 2061,
        KillPlantos = 2121,
        #endregion

        #region 3 챕터 == 맥그리의 세계정복 로드맵
        EnterChapter3 = 3000,
        EnterChapter3Boss = 3120,
        KillCyclopes = 3121, // (미사용)
        #endregion

        #region 4 챕터 == 용의자 1/3/4
        EnterChapter4 = 4000,

        // 4-1 에어로 스튜디오
        MeetElectraInRoom = 4110,
        KillElectra = 4111, // (미사용)

        // 4-2 강화된 코어 연구소
        MeetPanus = 4120,
        KillPanus = 4121, // (미사용)

        // 4-4 에스페란자 보스 대결 (예비 키값)
        MeetUranos = 4140,
        KillUranos = 4141,

        // 4-5 탈출
        EscapeFromEsperanza = 4150,
        #endregion

        #region (엔딩 이후) 챕터 - 저항기지
        BreakVent = 10011,

        // 10-1 감옥 컷 1
        HackLockedDoorInPrison = 10012,
        // 10-2 감옥 컷 2
        MeetDoctorInPrison = 10013,
        // 10-2 감옥 컷 3
        ShowManualDoubleJump = 10014,
        // 10-3 감옥 컷 4
        ShowManualDash = 10015,

        // 10-4 감옥 병사 출현
        EquipEsperanzaSubWeapon = 10016,
        FireEsperanzaSubWeapon = 10017,
        UnlockEsperanzaMainWeapon = 10018,
        EquipEsperanzaMainWeapon = 10019,
        SpawnEsperanzaSoldier = 10020,

        // 10-5 에어로스튜디오 사무실
        ElectraOffice = 10021,

        // 10-6 보고하러 가기
        ReportEscape = 10022,

        // 20-1 보고서
        KillAllSoldiersInEsperanza = 10031,

        MeetElectra = 10032,
        FallToGround = 10033,

        ArmoryCinematic = 100050,
        MeetArmstrongInArmory = 100051,
        #endregion
    }

    public enum WarningTypes
    {
        Cooldown,    // "기술이 재사용 대기시간입니다."
        ManaCost,    // "마나가 부족합니다."
        StageportLocked,   // 진입할 수 없는 스테이지
        LackOfGoods,    // "보유 금액이 부족합니다."
        NotAvailable,   // "사용할 수 없습니다."
        CharacterBelowLevel,   // "캐릭터 레벨이 부족합니다."
        NoEnemiesNearby,   // "주변에 적이 없습니다."
        MaxRiskLevel,     // 리스크 레벨이 최대 치에 도달하면
        MaxHealth,     // 체력이 가득 찼으면
        NotHaveCoreOfGrade,     // 해당 등급에 보유 코어가 없다면
        NotHaveGearOfGrade,     // 해당 등급에 보유 기어가 없다면   
        SameGearOfGrade,     // 같은 기어가 없다면   
        GearMaxLevel,   // 기어 최대 레벨
        CoreMaxLevel,   // 코어 최대 레벨
    }

    public enum VFXSpawnPoints
    {
        None,
        TargetPoint,
        TargetParent,
        AttackerPoint,  // 가해자의 무기 이펙트 포인트
        AttackerParent,
        Between,
        HitPoint,
        GroundPoint,    // 바닥의 피격된 위치
    }

    public enum VFXConditions
    {
        Whatever, // 조건 없음
        IsGround, // 착지중 일 때만
        IsAir, // 공중에 있을 때만
    }

    public enum VibrateTypes
    {
        PlayerDamage,
        PlayerDie,
        PlayerAttack,
        PlayerPowerAttack,
        PlayerParrying,
        PlayerDiveAttack,
    }

    [Serializable]
    public struct XVibrate
    {
        public VibrateTypes Type;
        public float Vibration;
        public float Duration;
        public int Priority;  // 우선순위가 높은 값만 실행 (0 가장 높음)
        public bool IsVibrate;
    }

    internal struct XPunch
    {
        public Vector2 Direction;
        public float Force;
        public float Duration;
        public int Vibrato;
    }

    public enum VitalNames
    {
        None,

        // 생명력
        Health,  

        // 방어막
        Barrier,

        // 마력
        Mana,
    }

    public enum TraitNames
    {
        None,

        #region 1 전투

        #region 1 - 1 (공격 강화 전투)
        /// <summary> 일반 공격 능력치가 상승하고, 콤보 공격력을 강화합니다. </summary>
        NormalAttack,

        /// <summary> 스킬 공격력가 상승하고, 스킬 성능을 강화합니다. </summary>
        SkillAttack,

        /// <summary> 공격 속도 상승 </summary>
        AttackSpeed,

        // 스킬 효과 - 무기 카빈에서 습득, 전기필드가 만들어지고 적이 전기 상태이상 걸림
        Jolt,

        // 강화 스킬 - 무기 미하일에서 습득
        Ruthless,

        // 스킬 효과 - 무기 시오에서 습득, 적을 열광 상태이상으로 강화 스킬
        Zealous,  

        // 특성 - 적 처치 시 젬 습득 확률 상승
        // 스킬 효과 - 무기 쿠스토.에서 습득, 스킬 범위 내 적을 공중에 띄어 올림
        Snatch,

        Absorb,
        Penetration,
        Finishing,
        Acceleration,
        Vampire,
        #endregion

        #region 1 - 2 (방어 강화 전투)
        // 특성 - 방어력이 상승
        MeleeWeaponDefense,

        // 특성 - 체력이 상승
        BoostingHealth,

        // 특성 - 원거리 공격 방어력 상승
        RangeWeaponDefense,

        // 특성 - 낙하 상태가 되면 체력이 상승힘
        RockSolid,

        // 특성 - 체력이 위험하면 회피력 상승
        Evasion,

        // 특성 - 전투 시작 시 체력 상승
        FirstAid,

        // 특성 - 체력 재생 증가
        Resurrection,

        // 특성 - 턴제 시 체력 재생 상승, (지점 재정비 상승)
        Conditioning,
        #endregion

        #region 1 - 3 (점멸 전투)
        // 특성 - 에어대시의 수가 늘어납니다.
        BattleStance,

        // 특성 - 적을 고립 상태로 만들어 추가 피해를 입힙니다.
        Predator,

        // 특성 - 방어력이 감소하는 대신 주는 피해량이 증가합니다.
        Humility,

        // 특성 - 지상에서 체력 재생 
        Vitality,

        // 특성 - 무기 공격 시 대시 사용 가능
        Quick,

        // 특성 - 대시 마나 소모 없음
        QuickDash,

        Concentration,

        CoreTypeChanger,
        Deception,
        JackInTheBox,
        CoreUpgrade,
        GearUpgrade,  // 기어 업그레이드
        #endregion

        #region 돈 - 코어 뽑기, 상자 뽑기, 기어 회수 등등

        // 코어 갱신 금액 할인, 코어 갱신 슬롯 추가
        LegendaryGuardian, // 전설의 수호자

        // 에너지 충전도 증가 (블링크 충전)
        EnergyBoosting, // 에너지 부스팅 (액티브, 블링크 충전)

        // 무기 업그레이드
        SubWeaponUpgrade,

        Tech1_3, // 테크. 1-3

        LegendaryHunter, // 전설의 사냥꾼
        FinancialStrength, //  재력 
        CoreHacking, // 코어 해킹
        NegotiationSkills, // 협상 능력
        BoxHacking, // 박스 해킹

        Tech3_3, // 테크. 3-3

        ChangeCoreCase,
        HankAnvil,

        Tech4_3, // 테크. 4-3
        #endregion

        #region 2 - === 1. 전투 (무기) ===
        DiveAttack,
        PowerDiveAttack,

        Parrying, // 패링
        ParryingStun, // 패링 스턴
        EnergyLeechingParry, // 에너지 감전됨 (어셈블 24)
        #endregion

        #region 3 - carry 나른한 어셈블
        Assist3_2, // reload time
        #endregion

        #region 4 - 상처받은 어셈블 ( DOOM ZETT ONLY!!! )
        Assist4_1, // 좌측 대각선 이동
        Assist4_2, // 우측 대각선 이동
        #endregion

        #endregion
    }

#if IDCARD_CHAPTERNAMES // ChapterNames is built from ENUM_ChapterName.cs, the fuller copy that the code uses (Chapter5..8, Ending)
    public enum ChapterNames
    {
        Chapter0 = 0,
        Chapter1 = 1,
        Chapter2 = 2,
        Chapter3 = 3,
        Chapter4 = 4,
    }
#endif

    public enum WeaponNames
    {
        None = 0,

        #region 캐릭터 대표무기
        TraitKill = 10001,
        TraitDarcy = 10002,
        TraitJenny = 10003,
        TraitZett = 10004,

        Kill = 10010,
        Darcy = 10020,
        Jenny = 10030,
        Zett = 10040,

        Chainsaw = 10011, // 톱날(I)
        Axe = 10012, // 그린(II)
        Gun = 10013, // 제로(III)
        Blade = 10014, // 카빈(IV)

        Katana = 10021, // 시오(I)
        Bow = 10022, // 쿠스토.(II)
        Spear = 10023, // 미하일(III)

        ChainSickle = 10031, // 낫(I)
        JennyWeapon2 = 10032, // 사슬(II)
        JennyWeapon3 = 10033, // 파워 나클(III)
        JennyAvatar = 100011, // 파워킥(III)

        Doom = 10041, // 가시(I)
        ZettWeapon2 = 10042, // BB(II)
        ZettWeapon3 = 10043, // 쿤타(III)
        #endregion

        #region 몬스터1
        WeaponRedHairRat = 21010,
        WeaponGreenFrog = 21020,
        WeaponZato = 21030,
        WeaponHammerFrog = 21040,
        WeaponChainsawRat = 21050,
        WeaponHornFrog = 21060,

        WeaponGunRat = 21070,
        WeaponPotionRat = 21080,
        WeaponGasRat = 21090,

        WeaponJumpSpider = 22010, // 점퍼 스파이더
        WeaponDeadCop = 22020, // 데드 캅
        WeaponStinger = 22030, // 스팅어
        WeaponHornetis = 22040, // 호르네티스
        WeaponAcidTank = 22050, // 애시드 탱크
        WeaponWhiplanter = 22060, // 휘프란타
        WeaponHive = 22070, // 하이브
        WeaponRunner = 22080, // 러너
        WeaponBulk = 22090, // 벌크
        WeaponGuile = 22100, // 가일
        WeaponStalker = 22110, // 스토커
        WeaponBulbug = 22120, // 벌벅이
        WeaponDeathWorm = 22130, // 데스웜

        WeaponBatBoy = 23010, // 병맛소년
        WeaponGhost = 23020, // 고스트
        WeaponMissileDrone = 23030, // 테슬랜드가 준 드론
        WeaponShadow = 23040, // 새도우
        WeaponBuffalo = 23060, // 버팔로
        WeaponCrow = 23070, // 크로우
        WeaponTyrant = 23080, // 티란트
        WeaponNW07 = 23090, // 원더월 7
        WeaponColossus = 23100, // 콜로서스
        WeaponBlackTempler = 23110, // 블랙 템플러

        WeaponRifleMan = 24010, // Defender_리볼팅
        WeaponGatlingMan = 24020, // Defender_리볼팅
        WeaponDiveDrone = 24040,  // Defender_드론
        WeaponLightsaber = 24050, // Defender_검필
        WeaponWhiteTempler = 24060, // White Templer
        WeaponThunderbird = 24090,
        WeaponBullaze = 24100,
        WeaponFrostGiant = 24110,

        WeaponTutorialRifleMan = 25010, // Defender_리볼팅
        WeaponTutorialLightsaber = 25020, // Defender_검필
        WeaponTutorialGatlingMan = 25030, // Defender_리볼팅


        WeaponEliteMonster = 30000,
        WeaponRedHairRatElite = 31010,
        WeaponGreenFrogElite = 31020,
        WeaponZatoElite = 31030,
        WeaponHammerFrogElite = 31040,
        WeaponChainsawRatElite = 31050,
        WeaponHornFrogElite = 31060,

        WeaponGunRatElite = 31070,
        WeaponPotionRatElite = 31080,
        WeaponElectricGunRatElite = 31090,
        WeaponIgnitionGunRatElite = 31100,
        WeaponFrozenGunRatElite = 31110,

        WeaponJumpSpiderElite = 32010,
        WeaponDeadCopElite = 32020,
        WeaponStingerElite = 32030,
        WeaponHornetisElite = 32040,
        WeaponAcidTankElite = 32050,
        WeaponRunnerElite = 32080,
        WeaponBulkElite = 32090,
        WeaponGuileElite = 32100,
        WeaponStalkerElite = 32110,
        WeaponBulbugElite = 32120,

        WeaponBatBoyElite = 33010,
        WeaponGhostElite = 33020,
        WeaponShadowElite = 33040,
        WeaponBuffaloElite = 33060,
        WeaponCrowElite = 33070,
        WeaponTyrantElite = 33080,
        WeaponNW07Elite = 33090,
        WeaponColossusElite = 33100,
        WeaponBlackTemplerElite = 33110,

        WeaponRifleManElite = 34010,
        WeaponGatlingManElite = 34020,
        WeaponLightsaberElite = 34050,
        WeaponWhiteTemplerElite = 34060,

        WeaponThunderbirdElite = 34090,
        WeaponBullazeElite = 34100,
        WeaponFrostGiantElite = 34110,
        #endregion

        #region 몬스터2 보스
        WeaponMcGree = 41010,

        WeaponRatmotan = 42010,
        WeaponCharlotte = 42020,
        WeaponCharlotteEgg = 43010,  // 샬롯의 알
        WeaponPlantos = 44010,
        WeaponPlantosPlant = 44020,  // 플란토스의 꽃
        WeaponPlantosThicketFlower = 51010,  // 플란토스의 수풀에서 피어난 꽃

        WeaponMechanicFighter = 52010,
        WeaponCyclopes = 52020,

        WeaponElectra = 52030,
        WeaponElectraDrone = 53020,
        WeaponPanus = 54010,
        WeaponUranos = 54020,

        WeaponBit = 60010,
        WeaponRedDrone = 60020,
        WeaponEnergyDrone = 60030,
        WeaponMedicDrone = 60040,
        WeaponBoxDrone = 60050,
        WeaponSubMachineGunDrone = 60060,
        #endregion

        #region 코어
        CoreElectric = 71010,
        WeaponThunderStorm = 71011,

        CoreIgnition = 72010,
        CoreFrozen = 73010,
        CoreToughness = 74010,
        #endregion

        #region 기어
        WeaponGear = 80000,
        #endregion

        #region 닌자 어셈블의 전신 닌자 (UndyingRage, RageOfTheUndying)
        WeaponMeleeNinja = 90011,
        WeaponRangeNinja = 90012,
        WeaponDashNinja = 90013,
        WeaponZira = 90014,
        WeaponZira2 = 90015,

        /// <summary> 맵 오브젝트에서 발사하는 오실레이터 캐논 무기 </summary>
        WeaponMapObject = 90016,

        /// <summary> 요리 스킬 </summary>
        Cooking = 90017,
        #endregion

        #region 시즌2 : 레전드
        /// <summary> 적대적인 항구 - 그랑디용 무기 </summary>
        WeaponHostilePort = 110011,
        #endregion

        /// <summary> 모든 무기 </summary>
        All = 99999,
    }


    /// <summary> 무기의 패시브 ID </summary>
    public enum WeaponPassiveNames
    {
        None = 0,
        #region Kill 패시브
        /// <summary> 강력한 힘
        /// "강공격 피해가 14.48% 상승합니다." </summary>
        PowerfulStrength = 1001101,

        /// <summary> 치명타 연쇄
        /// "치명타 발생 시 41.44% 확률로 &n; 치명타 확률이 추가로 7.24% 상승합니다." </summary>
        CriticalChain = 1001102,

        /// <summary> 에너지 습득
        /// 무기스킬 사용 시 마나량이 2.89% 감소합니다. </summary>
        EnergySteal = 1001103,

        /// <summary> 충전 가속
        /// "강공격 충전시간이 4.76% 감소합니다." </summary>
        AcceleratedCharge = 1001104,
        #endregion

        #region Darcy 패시브
        /// <summary> 충전 강화
        /// "강공격 피해가 9.27% 상승합니다." </summary>
        EnhancedCharging = 1001201,

        /// <summary> 삼중검formula
        /// "주먹 공격이 활성화되는 시간이 4.99% 감소합니다." </summary>
        TripleArcAxe = 1001202,

        /// <summary> 거대 도끼
        /// "강공격의 사거리가 2.99% 상승합니다."
        /// </summary>
        GiantAxe = 1001203,
        #endregion

        #region Gun 패시브

        /// <summary> "격렬한 사격
        /// 연속 사격 시 피해량이 21.64% 상승합니다." </summary>
        BrutalShooting = 1001301,

        /// <summary> 침착한 사격
        /// 사격 간격이 4.20% 감소합니다. </summary>
        CalmShooting = 1001302,

        /// <summary> 침착한 사격
        /// 강공격 시 유도탄 속도가
        /// 5.48% 상승합니다. </summary>
        Chasing = 1001303,

        /// <summary> 생체 흡수
        /// 처치한 몬스터의 체력을
        /// 2.99% 흡수합니다. </summary>
        BiogenicAbsorption = 1001304,

        GunPassive5 = 1001305,

        #endregion

        #region Blade 패시브
        /// <summary> 가르기
        /// 콤보 공격력이 48.80% 상승합니다. </summary>
        Cleave = 1002101,

        /// <summary> 명경지수
        /// 콤보와 대쉬 쿨타임이 14.88% 감소합니다. </summary>
        ClarityOfMind = 1002102,

        /// <summary> 과속
        /// 이동속도가 1.50% 상승합니다. </summary>
        Haste = 1002103,

        #endregion

        #region Katana 패시브

        /// <summary> 장기 투자
        /// 추가 체력 회복과 관계없이 적을 처치 시
        /// 10% 확률로 회복합니다.</summary>
        LongTermInvestment = 1003101,

        /// <summary> 현상 수배
        /// 적을 처치 시 10% 확률로 젬이 4배 드랍됩니다. </summary>
        BountyHunter = 1003102,

        /// <summary> "재료 탐욕
        /// 젬 획득 시 추가 마나 회복이 10% 증가합니다."</summary>
        GreedyForMaterials = 1003103,

        #endregion

        #region Spear 패시브

        /// <summary> "아드레날린 러쉬
        /// 무기 스킬 사용 시 10.00% 확률로 모든 마나가 회복됩니다."</summary>
        Adrenaline = 1004101,

        /// <summary> "최후의 승리
        /// 낮은 체력일수록 무기 공격력이 증가합니다."</summary>
        SurvivalOfTheFittest = 1004102,

        /// <summary> "나사 조이기
        /// 대상의 방어력이 낮을수록 무기 공격력이 상승합니다."</summary>
        ScrewBlow = 1004103,
        #endregion
    }
}
