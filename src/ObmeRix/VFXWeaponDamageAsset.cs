/*
 * Pairs a weapon with its damage effect prefab; TID is recomputed from WeaponName on each read, so
 * it follows inspector edits.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "VFXWeaponDamageAsset", menuName = "ObmeRix/VFXWeaponDamageAsset", order = 1)]
    public class VFXWeaponDamageAsset : ScriptableObject
    {
        public WeaponNames WeaponName;
        public GameObject Prefab;

        public int TID
        {
            get { return WeaponName.Enum32ToInt(); }
        }
    }
}
