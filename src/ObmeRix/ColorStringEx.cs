/*
 * Wraps any value in a rich-text color tag, using either a Unity color turned into hex by ColorEx
 * or one of the fixed hex constants. The overloads with a comparison value leave the value
 * uncolored when it equals that value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    //
    // 값을 리치 텍스트 색으로 감싸는 도우미. (UI, 개발용 GUI, 로그)
    //
    public static class ColorStringEx
    {
        private const string kSelectColor = "#FECC02";     // 선택/강조
        private const string kErrorColor = "#FF0000";      // 오류/감소
        private const string kDisableColor = "#808080";    // 비활성
        private const string kWarningColor = "#FE9C00";    // 경고

        public static string ToColorString<T>(this T value, Color color)
        {
            return Wrap(value, ColorEx.ColorToHex(color));
        }

        public static string ToSelectString<T>(this T value)
        {
            return Wrap(value, kSelectColor);
        }

        /// <summary>
        /// compareValue 와 다를 때만 강조합니다.
        /// </summary>
        public static string ToSelectString<T>(this T value, T compareValue)
        {
            // Uses the type's default equality, so floating values must match exactly for the
            // plain, untagged text to be returned.
            if (EqualityComparer<T>.Default.Equals(value, compareValue))
            {
                return value.ToString();
            }
            return ToSelectString(value);
        }

        public static string ToErrorString<T>(this T value)
        {
            return Wrap(value, kErrorColor);
        }

        /// <summary>
        /// compareValue 와 다를 때만 오류 색으로 표시합니다.
        /// </summary>
        public static string ToErrorString<T>(this T value, T compareValue)
        {
            if (EqualityComparer<T>.Default.Equals(value, compareValue))
            {
                return value.ToString();
            }
            return ToErrorString(value);
        }

        public static string ToDisableString<T>(this T value)
        {
            return Wrap(value, kDisableColor);
        }

        public static string ToWarningString<T>(this T value)
        {
            return Wrap(value, kWarningColor);
        }

        private static string Wrap<T>(T value, string hexColor)
        {
            // Output looks like "<color=#FF0000>5</color>"; string.Format writes a null value as
            // empty text.
            return string.Format("<color={0}>{1}</color>", hexColor, value);
        }
    }
}
