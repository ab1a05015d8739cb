/*
 * A ScriptableObject holding one CookingAssetData; its private helpers pass enum and string
 * conversion on to that data.
 */
using UnityEngine;

namespace ObmeRix.Data
{
    [CreateAssetMenu(fileName = "CookingAsset", menuName = "ObmeRix/CookingAsset")]
    public class CookingAsset : ScriptableObject
    {
        public bool IsChangingAsset = false;

        public CookingAssetData Data;

        private void StringToEnum()
        {
            Data.StringToEnum();
        }

        private void EnumToString()
        {
            Data.EnumToString();
        }
    }
}
