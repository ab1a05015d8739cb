/*
 * Groups renderer blend effects into numbered bands: action blends start at 1, core-element blends
 * at 201, and weapon emission at 301.
 */
namespace ObmeRix
{
    public enum CharacterRendererBlendTypes
    {
        None = 0,

        // @ Renderer Blend
        AirJump,
        Dash,
        PowerAttack,
        ChargeAttack,
        SkillAttack,
        Receive,
        SubWeapon,
        DiveAttack,
        Parrying,
        Damage,
        Die,

        // @ Coreeffect Blend
        Electric = 201,
        /// <summary>
        /// The following members continue implicitly, so Ignition is 202, Frozen is 203 and
        /// Corrosion is 204.
        /// </summary>
        Ignition,
        Frozen,
        Corrosion,

        // @ Weapon Emission
        Rage = 301,
        Charge,
    }    
}
