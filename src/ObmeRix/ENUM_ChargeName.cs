/*
 * Names the weapon charge kinds as byte values, counting up from zero.
 */
namespace ObmeRix
{
    public enum ChargeNames : byte
    {
        None                = 0,
        ChainsawCharge,
        ChainsawGrinder,
        AxeCharge,
        GunCharge,
        BladeCharge,
    }
}
