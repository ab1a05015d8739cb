/*
 * Fills table format strings with argument values. The StringData overloads turn float arrays into
 * text: absolute values with at most two decimals, current values first and new values after them.
 * They then pass the string's localized text and its declared argument count to the core overload.
 * The core overload builds exactly that many arguments for string.Format. The remaining extension
 * helpers join arrays of any element type into text or convert them to text.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    //
    // 문자열 테이블의 형식 문자열에 값을 채워 넣는 도우미.
    //
    public static class StringEx
    {
        /// <summary>
        /// format 에 values 를 argumentCount 개 채웁니다. 모자란 인자는 빈 문자열.
        /// </summary>
        public static string GetString(string format, string[] values, int argumentCount)
        {
            if (format == null)
            {
                return null;
            }

            // With a zero or negative count the format comes back unchanged and string.Format is
            // not called, so braces in such text are left alone.
            if (argumentCount <= 0)
            {
                return format;
            }

            // The size comes from argumentCount, not from values. With a count of 3 and values
            // {"5"}, the arguments are {"5", "", ""}, and any values beyond the count are dropped.
            object[] arguments = new object[argumentCount];
            for (int i = 0; i < argumentCount; i++)
            {
                arguments[i] = (values != null && i < values.Length) ? values[i] : string.Empty;
            }

            // string.Format throws a FormatException if the format refers to an index at or above
            // argumentCount.
            return string.Format(format, arguments);
        }

        /// <summary>
        /// 문자열 데이터의 형식에 설명 값(절대값, 소수 둘째 자리까지)을 채웁니다.
        /// </summary>
        public static string GetString(StringData stringData, float[] values)
        {
            if (stringData == null)
            {
                return string.Empty;
            }

            // A null newValues makes ToDescStrings convert only the current values.
            return GetString(stringData.GetString(), ToDescStrings(values, null), stringData.Arguments);
        }

        /// <summary>
        /// 선택했을 때의 설명. 인자는 현재 값들 다음에 바뀔 값들이 이어집니다. ({0}..현재, 이어서 다음)
        /// </summary>
        public static string GetString(StringData stringData, float[] values, float[] newValues)
        {
            if (stringData == null)
            {
                return string.Empty;
            }

            return GetString(stringData.GetString(), ToDescStrings(values, newValues), stringData.Arguments);
        }

        /// <summary>
        /// "A, B, C"
        /// </summary>
        public static string GetString<T>(this T[] values)
        {
            if (values == null)
            {
                return string.Empty;
            }
            // Each element is turned into text and joined with a comma and a space; {1, 2, 3}
            // gives "1, 2, 3".
            return string.Join(", ", values);
        }

        public static string[] GetStringArray<T>(this T[] values)
        {
            if (values == null)
            {
                return null;
            }

            string[] result = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // ToString is called on each element directly, so every element must be non-null.
                result[i] = values[i].ToString();
            }
            return result;
        }

        public static string ToUpperString<T>(T value)
        {
            return value.ToString().ToUpper();
        }

        private static string[] ToDescStrings(float[] values, float[] newValues)
        {
            // A null array counts as empty, so two null arrays give an empty result.
            int count = (values != null ? values.Length : 0) + (newValues != null ? newValues.Length : 0);
            string[] result = new string[count];
            int index = 0;
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // The "0.##" format with Math.Abs drops trailing zeros and the sign: -1.5
                    // gives "1.5", 2 gives "2" and 3.14159 gives "3.14". It uses the current
                    // culture's decimal separator.
                    result[index++] = string.Format("{0:0.##}", Math.Abs(values[i]));
                }
            }
            if (newValues != null)
            {
                for (int i = 0; i < newValues.Length; i++)
                {
                    result[index++] = string.Format("{0:0.##}", Math.Abs(newValues[i]));
                }
            }
            return result;
        }
    }
}
