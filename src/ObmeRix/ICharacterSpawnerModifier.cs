/*
 * Declares a single call, ConvertMonsters, for types that modify a character spawner.
 */
namespace ObmeRix
{
    public interface ICharacterSpawnerModifier
    {
        void ConvertMonsters();
    }
}
