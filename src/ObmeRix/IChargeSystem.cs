/*
 * Declares a charge mechanic. Minimum checks, start attempts, charge attempts and execution report
 * success as bool, and some of them take a charging time. Reset, a charging buff, an extra maximum
 * duration and a hitmark are set separately.
 */
namespace ObmeRix
{
    public interface IChargeSystem
    {
        void Initialize();

        bool CheckChargeMinValue();

        bool TryChargeStart(float chargingTime);

        bool TryCharge();

        bool ExecuteCharge(float chargingTime);

        void ExecuteChargeUp();

        void ResetCharge();

        void SetChargingBuff(BuffNames buffName);

        void SetAdditionalMaxValue(float chargeDuration);

        void ChangeChargeHitmark(HitmarkNames hitmarkName);
    }
}
