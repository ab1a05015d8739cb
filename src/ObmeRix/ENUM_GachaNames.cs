namespace ObmeRix
{
    // 등급 뽑기 확률표 이름 (GachaData)
    public enum GachaNames
    {
        /// <summary>
        /// Core is 0 and the default, so an unset field selects the core table rather than no
        /// table.
        /// </summary>
        Core = 0,               // 코어

        // # GEAR
        GearWithRisk1,          // 위험 기어 상자 1
        GearWithRisk2,          // 위험 기어 상자 2
        GearWithRisk3,          // 위험 기어 상자 3

        // # NPC
        DjangoOutside,          // 장고 (기어 교환)
    }
}
