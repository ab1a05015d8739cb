namespace ObmeRix
{
    public enum DifficultyNames
    {
        None = 0,
        GemAcquisition,             // 노랑 보석 획득
        /// <summary>
        /// This order differs from CurrencyNames (Coin 2, Rose 3), so these values don't match
        /// currencies by number: FixedRoseAcquisition is 2.
        /// </summary>
        FixedRoseAcquisition,       // 고정 장미꽃 획득
        FixedCoinAcquisition,       // 고정 동전 획득
        FixedChipAcquisition,       // 고정 칩 획득
        FixedCubeAcquisition,       // 고정 큐브 획득
        EliteAttackDamage,          // 정예 몹 공격력
        BossAttackDamage,           // 보스 몹 공격력
        HealPowerReduction,         // 치유력 감소
        GearBoxExtraCharge,         // 기어 상자 추가 충전
    }
}
