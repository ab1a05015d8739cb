namespace ObmeRix
{
    // 어떤 캐릭터의 액션이 코어를 발동시키는지 표시
    public enum CoreAttackMethods
    {
        None = 0,

        /// <summary>
        /// Implicit values run from Weapon 1 through Barrier 7, and None (0) is the default.
        /// </summary>
        Weapon,
        Attack,
        Skill,
        SubWeapon,
        Dash,
        Active,
        Barrier,
    }
}
