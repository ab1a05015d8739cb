namespace ObmeRix
{
    /// <summary>
    /// Values are implicit. BrokenBeatBullets is 9 and LimitationBooster is 21 here, while
    /// BuffNames gives them 42 and 54, so never cast between the two enums.
    /// </summary>
    public enum GearNames
    {
        None = 0,

        // # BOOSTER
        ElectricBooster,            // 전기 코어 레벨업
        IgnitionBooster,            // 점화 코어 레벨업
        FrozenBooster,              // 냉각 코어 레벨업

        // # DRONE
        RedDrone,                   // 붉은색 빌보투스
        EnergyDrone,                // 에너지 드론
        MedicDrone,                 // 의료 드론
        BoxDrone,                   // 보관함 드론
        SubMachineGunDrone,         // 기관총 타입 드론

        // # BROKEN
        BrokenBeatBullets,
        BrokenBeatMelee,
        BrokenFogFingers,
        BrokenFogGuardian,

        // # ELIXIR
        HealthElixir,
        PowerElixir,
        MasterElixir,

        // # DICE
        LuckyDice,                  // 주사위 (버프)
        CursedDice,                 // 주사위 (디버프)

        // # RISK
        BloodPact,
        GlassCannon,
        Overheat,

        // # LIMITATION
        LimitationBooster,
    }
}
