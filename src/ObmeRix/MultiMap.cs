/*
 * Wraps a Dictionary of lists so that one key can collect many values. Keys are created on the
 * first AddRange and are removed only by Clear.
 */
using System.Collections.Generic;

namespace ObmeRix
{
    //
    // 하나의 키에 여러 값을 담는 사전.
    //
    public class MultiMap<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> m_map = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// 키의 개수
        /// </summary>
        public int Count
        {
            get { return m_map.Count; }
        }

        /// <summary>
        /// 키에 담긴 값들. 없는 키이면 빈 목록.
        /// </summary>
        public IList<TValue> this[TKey key]
        {
            // For a present key the stored list itself is returned, so changes made through it
            // reach the map. For a missing key a new detached list is returned, and changes to it
            // are lost.
            get
            {
                List<TValue> values;
                if (m_map.TryGetValue(key, out values))
                {
                    return values;
                }
                return new List<TValue>();
            }
        }

        public void AddRange(TKey key, IEnumerable<TValue> values)
        {
            // The key is created even when values is null, so ContainsKey becomes true and Count
            // grows by one.
            List<TValue> list = GetOrCreate(key);
            if (values != null)
            {
                list.AddRange(values);
            }
        }

        public bool ContainsKey(TKey key)
        {
            return m_map.ContainsKey(key);
        }

        public void Clear()
        {
            m_map.Clear();
        }

        private List<TValue> GetOrCreate(TKey key)
        {
            List<TValue> values;
            if (!m_map.TryGetValue(key, out values))
            {
                values = new List<TValue>();
                m_map.Add(key, values);
            }
            return values;
        }
    }
}
