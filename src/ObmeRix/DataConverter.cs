/*
 * Turns a delimited table cell into an array of enum values. It splits on comma, pipe, semicolon
 * or newline and parses each trimmed token. Tokens that fail to parse are logged and skipped, and
 * the caller's default comes back whenever nothing usable remains.
 */
using System;
using System.Collections.Generic;

namespace ObmeRix
{
    //
    // 데이터 테이블의 문자열 칸("A,B,C")을 값으로 바꾸는 도우미.
    //
    public static class DataConverter
    {
        private static readonly char[] kSeparators = new char[] { ',', '|', ';', '\n' };

        /// <summary>
        /// "Name1,Name2" 형식의 문자열을 열거형 배열로 바꿉니다. 비어 있으면 defaultValue 를 반환합니다.
        /// </summary>
        public static TEnum[] ToEnumArray<TEnum>(string text, TEnum[] defaultValue) where TEnum : struct
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }

            string[] tokens = text.Split(kSeparators, StringSplitOptions.RemoveEmptyEntries);
            List<TEnum> result = new List<TEnum>(tokens.Length);
            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i].Trim();
                // A token of only spaces becomes empty after trimming, because RemoveEmptyEntries
                // drops only zero-length pieces.
                if (token.Length == 0)
                {
                    continue;
                }

                TEnum value;
                // Enum.TryParse matches names case-sensitively and also accepts numeric strings
                // such as "3".
                if (Enum.TryParse(token, out value))
                {
                    result.Add(value);
                }
                else
                {
                    Log.Error("{0} 변환에 실패하였습니다. string: {1}", typeof(TEnum).Name, token);
                }
            }

            // For example, "Foo,Bar" where neither name parses returns the default rather than an
            // empty array.
            if (result.Count == 0)
            {
                return defaultValue;
            }

            return result.ToArray();
        }
    }
}
