/*
 * Declares a spawner that exposes its spawned character and can try, perform or start a spawn.
 */
namespace ObmeRix
{
    public interface ICharacterSpawner
    {
        Character SpawnedCharacter { get; }

        bool TrySpawn();

        void DoSpawn();

        void StartSpawn();
    }
}
