namespace ObmeRix
{
    public enum DropObjectTypes
    {
        None = -1,

        /// <summary>
        /// Currency is 0 and therefore the default, while None is -1, and foods and orbs start at
        /// 10.
        /// </summary>
        Currency = 0,           // 화폐
        HealthFood = 10,        // 체력 회복
        ManaFood = 11,          // 마나 회복(음식)
        Cheese = 12,            // 치즈
        HealthOrb = 13,         // 체력 회복
        Cooking = 14,           // 요리
        ManaOrb = 15,           // 마나 회복(오브)
        BurnMana = 16,          // 마나 소각 (출혈 등이 발생)
    }
}
