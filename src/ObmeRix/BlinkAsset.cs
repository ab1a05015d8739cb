/*
 * ScriptableObject that wraps one BlinkAssetData record and exposes its Name both as the
 * BlinkNames value and, through Enum32ToInt, as the integer TID.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "BlinkAsset", menuName = "ObmeRix/BlinkAsset", order = 1)]
    public class BlinkAsset : ScriptableObject
    {
        public BlinkAssetData Data;

        public int TID
        {
            get
            {
                return Data.Name.Enum32ToInt();
            }
        }

        public BlinkNames BlinkName
        {
            get
            {
                return Data.Name;
            }
        }
    }
}
