/*
 * Elite barrier gauge that keeps the base yellow and gray fill behaviour unchanged.
 */
namespace ObmeRix.UI
{
    public class UIEliteBarrierGauge : UIBarrierGauge
    {
    }
}
