using System;
using System.Reflection;

using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// Enum형 변수를 확장하는 메서드를 정의한 클래스입니다.
    /// </summary>
    public static class EnumEx
    {
        /// <summary>
        /// T형 Enum 배열을 반환
        /// </summary>
        public static T[] GetValues<T>()
        {
            // T must be an enum type, otherwise Enum.GetValues throws ArgumentException.
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// 문자열을 해당 Enum형 값으로 변환
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            // Only member names pass this check, so a numeric string such as "1" yields
            // default(T), the zero value. A null value throws ArgumentNullException.
            if (!Enum.IsDefined(typeof(T), value))
            {
                return default(T);// 문자와 대소문자까지 정확하게 일치해야 한다.
            }
            return (T)Enum.Parse(typeof(T), value, true);///< 대소문자는 생략 가능
        }
    }
}
