/*
 * Declares the entity lifecycle with the same calls as IBattleSequence, except that OnLoadData
 * takes the place of Initialize.
 */
namespace ObmeRix
{
    public interface IEntity
    {
        void OnLoadData();

        void Activate();

        void Deactivate();

        void Apply();

        void Release();

        void Execute();
    }
}
