/*
 * Declares the lifecycle calls a battle sequence must implement, from setup through execution to
 * release.
 */
namespace ObmeRix
{
    public interface IBattleSequence
    {
        void Initialize();

        void Activate();

        void Deactivate();

        void Apply();

        void Release();

        void Execute();
    }
}
