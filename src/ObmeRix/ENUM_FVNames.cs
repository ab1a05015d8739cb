namespace ObmeRix
{
    // 강제 이동 (Force Velocity)
    public enum FVNames
    {
        /// <summary>
        /// Monster entries continue the player numbering, so FV_Rising is 7.
        /// </summary>
        None = 0,

        // # PLAYER
        FV_KillDash,                // 킬 돌진
        FV_KillDashAttack,          // 킬 돌진 공격
        FV_DarcyDash,               // 다시 돌진
        FV_DarcyDashAttack,         // 다시 돌진 공격
        FV_JennyDash,               // 제니 돌진
        FV_ZettDash,                // 제트 돌진

        // # MONSTER
        FV_Rising,                  // 상승
    }
}
