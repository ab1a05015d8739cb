/*
 * Copies a list into a new list holding the same element references; null input gives an empty
 * list.
 */
using System.Collections.Generic;

namespace ObmeRix
{
    public static class CollectionGenericEx<T>
    {
        /// <summary>
        /// 얕은 복사한 새 목록
        /// </summary>
        public static List<T> Clone(List<T> source)
        {
            if (source == null)
            {
                return new List<T>();
            }
            return new List<T>(source);
        }
    }
}
