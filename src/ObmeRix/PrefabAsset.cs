/*
 * Keeps an array of prefabs in an asset and looks them up by object name through a name-to-index
 * map. Setup must run before Contains or Find, which read only that map and otherwise return false
 * or null. Sort reorders the array and rebuilds the map, while LoadPrefab and RemoveNull change
 * the array without rebuilding it, so indices can point at the wrong slot until Setup runs again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "PrefabAsset", menuName = "ObmeRix/PrefabAsset", order = 1)]
    public class PrefabAsset : ScriptableObject
    {
        public GameObject[] Prefabs;

        /// <summary>
        /// Maps prefab name to its slot in Prefabs; Unity does not serialize Dictionary fields, so
        /// it is null after load until Setup runs.
        /// </summary>
        private Dictionary<string, int> dictionary;

        private void LoadPrefab()
        {
            // Replaces the array with every GameObject found under a Resources path named Prefabs,
            // in the order LoadAll returns them.
            GameObject[] prefabs = Resources.LoadAll<GameObject>("Prefabs");
            Prefabs = new GameObject[prefabs.Length];
            for (int i = 0; i < prefabs.Length; i++)
            {
                Prefabs[i] = prefabs[i];
            }
        }

        private void Sort()
        {
            if (Prefabs == null || Prefabs.Length == 0)
            {
                return;
            }
            var sortList = new List<GameObject>();
            sortList.AddRange(Prefabs);
            SortEx.SortGameObject(sortList);
            Prefabs = sortList.ToArray();
            // Rebuilt here because sorting moves prefabs to new indices and the old map would
            // point at the wrong objects.
            Setup();
        }

        private void RemoveNull()
        {
            if (Prefabs == null || Prefabs.Length == 0)
            {
                return;
            }
            var removeList = new List<GameObject>();
            bool isRemoved = false;
            int count = 0;
            removeList.AddRange(Prefabs);
            // Removes only the first null slot and then stops, so an array with three nulls needs
            // three calls; the map is not rebuilt here.
            for (int i = 0; i < removeList.Count; i++)
            {
                if (removeList[i] == null)
                {
                    removeList.RemoveAt(i);
                    isRemoved = true;
                    break;
                }
            }
            if (isRemoved)
            {
                Prefabs = removeList.ToArray();
                count++;
            }
        }

        public void Setup()
        {
            // An empty or missing array logs and returns before the map is replaced, so any map
            // from an earlier Setup stays in place.
            if (Prefabs == null || Prefabs.Length == 0)
            {
                Log.Error("프리펩을 불러올 수 없습니다. 등록된 프리펩이 없습니다.");
                return;
            }
            dictionary = new Dictionary<string, int>();
            // Example: Prefabs [A, null, B, A] gives {A: 0, B: 2}; the null at 1 and the second A
            // at 3 are logged and skipped, and indices keep their array positions.
            for (int i = 0; i < Prefabs.Length; i++)
            {
                if (Prefabs[i] != null)
                {
                    if (!dictionary.ContainsKey(Prefabs[i].name))
                    {
                        dictionary.Add(Prefabs[i].name, i);
                    }
                    else
                    {
                        Log.Error(
                            "프리펩을 불러올 수 없습니다. 같은 이름의 프리펩이 등록되어있습니다. {0}",
                            Prefabs[i].name);
                    }
                }
                else
                {
                    Log.Error(
                        "프리펩을 불러올 수 없습니다. 등록된 프리펩이 NULL 입니다. index: {0}", i);
                }
            }
        }

        public bool Contains(string prefabName)
        {
            if (dictionary == null ||
                dictionary.Count == 0 ||
                dictionary.ContainsKey(prefabName) == false)
            {
                return false;
            }
            int index = dictionary[prefabName];
            // Guards against a map built before the array shrank, where a stored index can fall
            // past the end.
            if (Prefabs.Length <= index)
            {
                return false;
            }
            return Prefabs[index] != null;
        }

        public GameObject Find(string prefabName)
        {
            if (dictionary == null || dictionary.Count == 0)
            {
                Log.Error("프리펩을 찾을 수 없습니다. Dictionary가 설정되어있지 않습니다.");
                return null;
            }
            if (dictionary.ContainsKey(prefabName))
            {
                int index = dictionary[prefabName];
                if (Prefabs.Length > index)
                {
                    if (Prefabs[index] != null)
                    {
                        return Prefabs[index];
                    }
                    else
                    {
                        Log.Error(
                            "프리펩을 찾을 수 없습니다. 등록된 프리펩이 NULL 입니다. {0}, index: {1}",
                            prefabName.ToColorString(Color.white),
                            index);
                    }
                }
                else
                {
                    Log.Error(
                        "프리펩을 찾을 수 없습니다. 등록된 프리펩 범위를 초과했습니다. {0}, index: {1}",
                        prefabName.ToColorString(Color.white),
                        index);
                }
            }
            else
            {
                Log.Error(
                    "프리펩을 찾을 수 없습니다. 등록되지 않은 프리펩입니다. {0}",
                    prefabName.ToColorString(Color.white));
            }
            return null;
        }
    }
}
