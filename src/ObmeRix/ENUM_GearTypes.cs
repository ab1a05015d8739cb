namespace ObmeRix
{
    public enum GearTypes
    {
        /// <summary>
        /// None is 0, so a gear type field that is never set reads as None.
        /// </summary>
        None = 0,

        Gear,           // 기어
        Broken,         // 부서진 기어
        Risk,           // 위험 기어
        Limitation,     // 한정 기어
        Drone,          // 드론
        Elixir,         // 비약
        DiceBuff,       // 주사위 (버프)
        DiceDebuff,     // 주사위 (디버프)
    }
}
