namespace ObmeRix
{
    // 무기 강화 TID = 무기 TID * 1000 + 순번 * 100 + 단계 (EnumConverter.ToWeaponEnhance)
    // 이름은 1단계 TID, 2~5단계는 +1 ~ +4 (GameDataEnhance.GetLevel, CheckMaxLevel)
    public enum EnhanceNames
    {
        None = 0,

        // # CHAINSAW (10011)
        ChainGrinder = 10011101,    // 체인 그라인더
        /// <summary>
        /// Example: 10011 * 1000 + 2 * 100 + 1 = 10011201. The level 3 TID of this enhancement is
        /// 10011203.
        /// </summary>
        ChainRake = 10011201,       // 체인 레이크 (ELECTRIC)
        TopBlade = 10011301,        // 탑 블레이드 (WIND)
        Riptide = 10011601,         // 립타이드 (IGNITION)

        // # AXE (10012)
        SpinAxeDash = 10012501,     // 스핀 액스 대쉬
    }
}
