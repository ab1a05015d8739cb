/*
 * Declares detection setup, an active check, a value reset, a call to start detecting and a lock.
 */
namespace ObmeRix
{
    public interface IDetectSystem
    {
        void Initialize();

        bool CheckActive();

        void ResetValues();

        void StartDetect();

        void Lock();
    }
}
