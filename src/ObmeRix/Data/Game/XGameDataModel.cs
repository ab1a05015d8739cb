/*
 * Writes this instance to JSON with Unity's JsonUtility and parses JSON into a new T. The
 * protected DictionaryTexts array is included in the output through SerializeField.
 */
using UnityEngine;

namespace ObmeRix.Data.Game
{
    [System.Serializable]
    public class XGameDataModel<T>
    {
        // --------------------------------------------------
        // Fields

        [SerializeField]
        protected string[] DictionaryTexts;

        // --------------------------------------------------
        // Methods

        public virtual string ToJson(bool prettyPrint = false)
        {
            return JsonUtility.ToJson(this, prettyPrint);
        }

        public virtual T FromJson(string jsonData)
        {
            // Null or empty text returns default(T), which is null for a class T. Otherwise a new
            // object is returned and this instance is left unchanged.
            if (string.IsNullOrEmpty(jsonData) == true)
            {
                return default;
            }
            return JsonUtility.FromJson<T>(jsonData);
        }
    }
}
