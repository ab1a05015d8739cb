/*
 * Pairs a core type with its damage effect prefab; TID is recomputed from CoreType on each read
 * rather than stored.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "VFXCoreDamageAsset", menuName = "ObmeRix/VFXCoreDamageAsset", order = 1)]
    public class VFXCoreDamageAsset : ScriptableObject
    {
        public CoreTypes CoreType;
        public GameObject Prefab;

        public int TID
        {
            get { return CoreType.Enum32ToInt(); }
        }
    }
}
