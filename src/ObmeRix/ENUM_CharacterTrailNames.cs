namespace ObmeRix
{
    public enum CharacterTrailNames
    {
        None,

        // 과각성 관련
        KillRage,                       // 일반공격, 스킬, 돌진, 돌진공격 (냥이의 분신)
        MoveSpeedUp,                    // 2배 속도 전용 분신 (냥이의 분신)
        Enrage,                         // (냥이의 분신)

        Character = 100,                // 캐릭터
        /// <summary>
        /// Offsets from each block base match across blocks: Skill +1, Dash +2, DashAttack +3 (101
        /// to 103, 1001 to 1003, 2001 to 2003, 3001 to 3003).
        /// </summary>
        Skill,                          // 궁극기
        Dash,                           // 돌진
        DashAttack,                     // 돌진 공격
        Dive,                           // 다이브
        DiveAttack,                     // 다이브 공격
        ForceJump,                      // 강제 점프 (점프, 대쉬 공중에서만 적용)

        // ELECTRIC
        Electric = 1000,                // 캐릭터
        ElectricSkill,                  // 궁극기
        ElectricDash,                   // 돌진
        ElectricDashAttack,             // 돌진 공격
        // IGNITION
        Ignition = 2000,                // 캐릭터
        IgnitionSkill,                  // 궁극기
        IgnitionDash,                   // 돌진
        IgnitionDashAttack,             // 돌진 공격
        /// <summary>
        /// FlareBlitz (2004) has no counterpart in the other core blocks; under Character, offset 4
        /// is Dive (104).
        /// </summary>
        FlareBlitz,                     // 플레어 블리츠 에너지 슬래시(궁극기) Ares Line Rendering
        // FROZEN
        Frozen = 3000,
        FrozenSkill,                    // 궁극기
        FrozenDash,                     // 돌진
        FrozenDashAttack,               // 돌진 공격
    }
}
