namespace ObmeRix
{
    public enum CharacterNames
    {
        None = 0,
        /// <summary>
        /// All takes 1 implicitly, while every named character starts at 1000 or above.
        /// </summary>
        All,

        // Player
        Player = 1000,
        /// <summary>
        /// The player block base is 1000, and the playable characters are 1001 to 1004.
        /// </summary>
        Kill = 1001,
        Darcy = 1002,
        Jenny = 1003,
        Zett = 1004,

        #region Mob(일반)
        // 길들
        RedHairRat = 2101,
        /// <summary>
        /// Mob families are numbered by hundreds within 2xxx (21xx, 22xx, 23xx, 24xx, 25xx, 29xx),
        /// and members count up from each explicit start, e.g. GasRat = 2109.
        /// </summary>
        GreenFrog,
        Zato,
        HammerFrog,
        ChainsawRat,
        HornFrog,
        GunRat,
        PotionRat,
        GasRat,
        // 기계
        DeadCop = 2201,
        JumpSpider,
        Stinger,
        Hornetis,
        AcidTank,
        Whiplanter,
        Hive,
        Runner,
        Bulk,
        Guile,
        Stalker,
        Bulbug,
        DeathWorm,
        // 밤, 안개, 환생
        BatBoy = 2301,
        Ghost,
        MissileDrone,
        Shadow,
        Buffalo,
        Crow,
        Tyrant,
        NW07,
        Colossus,
        BlackTempler,
        // 신수
        RifleMan = 2401,
        GatlingMan,
        /// <summary>
        /// 2403 is left unused, and Lightsaber follows at 2405, in line with LightsaberElite
        /// (3405).
        /// </summary>
        DiveDrone = 2404,
        Lightsaber,
        WhiteTempler,
        Thunderbird,
        Bullaze,
        FrostGiant,
        // 튜토몹
        TutorialRifleMan = 2501,
        TutorialLightsaber,
        TutorialGatlingMan,
        // 메가선인장 몹
        Cactus = 2901,              // 선인장
        FlyingCactus,               // 날으는 선인장
        #endregion
         
        #region Elite(정예)
        /// <summary>
        /// These are declared first but valued 3901 and 3902, and RedHairRatElite resets the count
        /// to 3101, so their position in the list doesn't change any value.
        /// </summary>
        CactusElite = 3901,                     // 선인장
        FlyingCactusElite,                      // 날으는 선인장
        // 길들
        RedHairRatElite = 3101,
        /// <summary>
        /// Where a monster has an elite, the elite value is the monster value plus 1000, e.g.
        /// GreenFrog 2102 and GreenFrogElite 3102.
        /// </summary>
        GreenFrogElite,
        ZatoElite,
        HammerFrogElite,
        ChainsawRatElite,
        HornFrogElite,
        GunRatElite,
        PotionRatElite,
        /// <summary>
        /// This list stops mirroring the monster list here: 3109 is ElectricGunRatElite while 2109
        /// is GasRat.
        /// </summary>
        ElectricGunRatElite,
        IgnitionGunRatElite,
        FrozenGunRatElite,
        // 기계
        DeadCopElite = 3201,
        JumpSpiderElite,
        /// <summary>
        /// The explicit 3208 skips 3203 to 3207 and keeps RunnerElite aligned with Runner (2208).
        /// </summary>
        RunnerElite = 3208,
        BulkElite,
        GuileElite,
        StalkerElite,
        BulbugElite,
        // 밤, 안개, 환생
        BatBoyElite = 3301,
        GhostElite,
        /// <summary>
        /// 3303 is skipped, so ShadowElite stays at Shadow (2304) plus 1000.
        /// </summary>
        ShadowElite = 3304,
        BuffaloElite,
        CrowElite,
        TyrantElite,
        NW07Elite,
        ColossusElite,
        BlackTemplerElite,
        // 신수
        RifleManElite = 3401,
        GatlingManElite,
        /// <summary>
        /// 3403 and 3404 are skipped, so LightsaberElite stays at Lightsaber (2405) plus 1000.
        /// </summary>
        LightsaberElite = 3405,
        WhiteTemplerElite,
        ThunderbirdElite,
        BullazeElite,
        FrostGiantElite,
        #endregion

        #region Boss(보스)
        // 서브 보스몹 : 맥그리
        Mcgree = 4101,
        // 보스몹 : 샬럿
        Charlotte = 4201,               // 보스
        CharlotteEgg = 4202,            // 보스 전용 알
        // 보스몹 : 윌
        MechanicFighter = 4301,         // 기계병
        // 보스몹 : 일렉트라
        Electra = 4401,                 // 보스
        ElectraDrone = 4402,            // 드론
        // 서브 보스몹 : 래드모탄
        Ratmotan = 5101,
        // 보스몹 : 플란테스
        Plantos = 5201,
        PlantosPlant = 5202,
        PlantosThicketFlower = 5203,
        // 서브 보스몹 : 사이크로스옵스
        Cyclopes = 5302,
        // 보스몹 : 파누스
        Panus = 5401,
        // 보스몹 : 우라노스
        Uranos = 5402,
        #endregion

        #region Drone(드론)
        // BIT
        Bit = 6000,
        // DRONE
        RedDrone = 6001,                // 붉은색 빌보투스
        EnergyDrone = 6002,             // 에너지 드론
        MedicDrone = 6003,              // 의료 드론
        BoxDrone = 6004,                // 보관함 드론
        SubMachineGunDrone = 6005,      // 기관총 타입 드론
        #endregion

        #region 기타몹
        // 7000 ~ : 작살로봇
        ThunderStorm = 7101,

        // 9000 ~ : 그림자암살부대 
        MeleeNinja = 9001,          // 단검 몬스터(일반)
        RangeNinja = 9002,              // 투창 몬스터(일반)
        DashNinja = 9003,               // 돌진 몬스터(일반)
        Zira = 9004,
        Zira2 = 9005,
        #endregion

        // 10000 ~ : NPC
        JennyAvatar = 10001,

        HostilePort = 11001,        // 적대 포트
    }
}
