/*
 * Declares blink operations: an attempt that reports success, nearby enemy detection, starting a
 * blink and switching its type.
 */
namespace ObmeRix
{
    public interface IBlinkSystem
    {
        bool TryBlink();

        void DetectNearbyEnemy();

        void StartBlink();

        void ChangeBlink(BlinkNames blinkName);
    }
}
