/*
 * Editor-created asset wrapping one HitmarkAssetData; TID is computed from Data.Name on every read
 * rather than stored.
 */
using UnityEngine;

namespace ObmeRix.Data
{
    [CreateAssetMenu(fileName = "HitmarkAsset", menuName = "ObmeRix/HitmarkAsset", order = 1)]
    public class HitmarkAsset : ScriptableObject
    {
        public HitmarkAssetData Data;

        public int TID
        {
            get
            {
                return Data.Name.Enum32ToInt();
            }
        }
    }
}
