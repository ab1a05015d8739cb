/*
 * Wraps a list or a dictionary so Unity can serialize it inside another object. The dictionary
 * version copies its entries into parallel key and value lists just before Unity writes them, and
 * rebuilds the dictionary from those lists after Unity reads them back; the list version
 * serializes its list directly and its callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    [Serializable]
    public class XSerialization<T> : ISerializationCallbackReceiver
    {
        [SerializeField] private List<T> list;
        public List<T> ToList() { return list; }

        public XSerialization(List<T> list)
        {
            this.list = list;
        }

        #region ISerializationCallbackReceiver Members

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }

        #endregion ISerializationCallbackReceiver Members
    }

    [Serializable]
    public class XSerialization<TKey, TValue> : ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<TKey> keys;

        [SerializeField]
        private List<TValue> values;

        private Dictionary<TKey, TValue> dictionary;
        public Dictionary<TKey, TValue> ToDictionary() { return dictionary; }

        public XSerialization(Dictionary<TKey, TValue> dictionary)
        {
            this.dictionary = dictionary;
        }

        #region ISerializationCallbackReceiver Members

        public void OnBeforeSerialize()
        {
            // Keys and Values enumerate in matching order, so keys[i] pairs with values[i].
            keys = new List<TKey>(dictionary.Keys);
            values = new List<TValue>(dictionary.Values);
        }

        public void OnAfterDeserialize()
        {
            // Uses the shorter list, so 3 keys and 2 values give a dictionary of 2 entries; a
            // repeated key makes Add throw.
            var count = Mathf.Min(keys.Count, values.Count);
            dictionary = new Dictionary<TKey, TValue>(count);

            for (var i = 0; i < count; ++i)
            {
                dictionary.Add(keys[i], values[i]);
            }
        }

        #endregion ISerializationCallbackReceiver Members
    }
}
