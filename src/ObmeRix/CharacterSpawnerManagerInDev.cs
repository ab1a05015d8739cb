/*
 * Creates one dev spawner child for each character whose data type is listed in SpawnedTypes.
 */
using System.Collections.Generic;
using ObmeRix.Data;

namespace ObmeRix
{
    public class CharacterSpawnerManagerInDev : XBehaviour
    {
        public List<CharacterTypes> SpawnedTypes = new List<CharacterTypes>();

        public void AddSpawner()
        {
            foreach (CharacterNames charName in EnumEx.GetValues<CharacterNames>())
            {
                var characterData = JsonDataManager.FindCharacterDataClone(charName);
                if (SpawnedTypes.Contains(characterData.Type))
                {
                    var spawnerObj = GameObjectEx.CreateGameObject(characterData.Name.ToString(), transform);
                    var spawner = spawnerObj.AddComponent<CharacterSpawnerInDev>();
                    // Each spawner gets a single candidate, so the dev spawner's retry on a failed
                    // prefab load never applies. Each AddSpawner call adds another full set.
                    spawner.Monsters = new CharacterNames[] { characterData.Name };
                }
            }
        }
    }
}
