/*
 * Pairs a weapon with its emission material color; TID is recomputed from Weapon on each read
 * rather than stored.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "WeaponEmissionColorAsset", menuName = "ObmeRix/WeaponEmissionColorAsset", order = 1)]
    public class WeaponEmissionColorAsset : ScriptableObject
    {
        public WeaponNames Weapon;
        public XMaterialColor MaterialColor;

        public int TID
        {
            get { return Weapon.Enum32ToInt(); }
        }
    }
}
