namespace ObmeRix
{
    // 플로팅 텍스트 타입 (XFloatyTextGuide 는 처음 6개를 기본으로 만든다)
    public enum FloatyTextTypes
    {
        /// <summary>
        /// Position matters. Only values 0 to 5, Damage through Bleeding, are made by default, so a
        /// member inserted before Bleeding would push Bleeding out of that set.
        /// </summary>
        Damage = 0,         // 피해
        CriticalDamage,     // 치명타 피해
        Heal,               // 체력 회복
        Mana,               // 마나 회복
        Execution,          // 처형
        Bleeding,           // 출혈

        // # CORE
        ElectricDamage,     // 전기 피해
        IgnitionDamage,     // 점화 피해
        FrozenDamage,       // 냉각 피해

        // # POISON
        Poisoning,          // 중독 (몬스터 색상)
        MonsterPoisoning,   // 중독 (플레이어 혹은 소환체 전용 색상)
    }
}
