/*
 * A ScriptableObject holding one DiceAssetData and an IsChangingAsset flag.
 */
using UnityEngine;

namespace ObmeRix.Data
{
    [CreateAssetMenu(fileName = "DiceAsset", menuName = "ObmeRix/DiceAsset")]
    public class DiceAsset : ScriptableObject
    {
        public bool IsChangingAsset = false;
        public DiceAssetData Data;
    }
}
