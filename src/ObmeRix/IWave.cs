/*
 * Declares wave control: starting, ending, stopping and clearing a wave.
 */
namespace ObmeRix
{
    public interface IWave
    {
        void StartWave();

        void EndWave();

        void StopWave();

        void ClearWave();
    }
}
