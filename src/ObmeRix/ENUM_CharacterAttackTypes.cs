/*
 * Lists the attack kinds a character can perform, from basic and charged attacks through dash,
 * parry, core, boss-only and dying moves.
 */
namespace ObmeRix
{
    // 캐릭터 공격 타입
    public enum CharacterAttackTypes
    {
        /// <summary>
        /// The values are implicit, so None is 0 and each later member is one higher.
        /// </summary>
        None,
        AirAttack,
        Attack,
        Charge,
        ChargeAttack,
        ChargeSwapAttack,
        ChargeMinAttack,
        ChargeMaxAttack,
        Skill,
        ChargeSkill,
        SubWeapon,
        Dash,
        DashAttack,
        ForceJumpAttack,
        DiveAttackStart,
        Parrying,
        // 코어 관련
        HyperCore,
        // 보스 전용
        BossAttack,
        Dying,
    }
}
