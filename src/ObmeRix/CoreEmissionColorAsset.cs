/*
 * Pairs one CoreTypes value with an XMaterialColor; the core enum, converted by Enum32ToInt,
 * serves as the TID that keys the asset.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "CoreEmissionColorAsset", menuName = "ObmeRix/CoreEmissionColorAsset", order = 1)]
    public class CoreEmissionColorAsset : ScriptableObject
    {
        public CoreTypes Core;
        public XMaterialColor MaterialColor;

        public int TID
        {
            get
            {
                return Core.Enum32ToInt();
            }
        }
    }
}
