/*
 * Lists weapon-absence states, numbered from 0 for having a weapon up to 3 for having none at all.
 */
namespace ObmeRix
{
    public enum NoWeaponTypes
    {
        HaveWeapon = 0,
        NoMainWeapon = 1,
        NoEsperanzaMainWeapon = 2,
        NoAllWeapon = 3,
    }
}
