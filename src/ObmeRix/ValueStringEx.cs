/*
 * Formats stat values for display: ratios become percentages, and a nonzero added amount goes in
 * brackets after the base. The public methods format the base and the added amount's magnitude,
 * then Combine picks the sign and styling. For example, GetPercentString(0.2f, 0.05f) gives "20%
 * (+5%)", with the bracketed part passed through ToSelectString.
 */
using UnityEngine;

namespace ObmeRix
{
    //
    // 능력치 값 표시 문자열. 비율 값(0.25)은 퍼센트(25%)로 표시합니다.
    // 추가 값이 있으면 "기본 (+추가)" 형식으로 표시합니다.
    //
    public static class ValueStringEx
    {
        public static string GetPercentString(this float value)
        {
            return ToPercent(value);
        }

        public static string GetPercentString(float defaultValue, float addedValue)
        {
            // The added part is formatted from its absolute value, and Combine prepends "+" or "-"
            // itself, so the sign is never doubled.
            return Combine(ToPercent(defaultValue), addedValue, ToPercent(Mathf.Abs(addedValue)));
        }

        /// <summary>
        /// 기본 값 + 추가 값이 최대 값을 넘지 않도록 추가 값을 줄여 표시합니다. (최대 값이 0 이하이면 제한 없음)
        /// </summary>
        public static string GetPercentString(float defaultValue, float addedValue, float maxValue)
        {
            if (maxValue > 0f && defaultValue + addedValue > maxValue)
            {
                // Example: base 0.8, added 0.3 and max 1 make added 0.2, shown as "80% (+20%)".
                addedValue = maxValue - defaultValue;
            }
            return GetPercentString(defaultValue, addedValue);
        }

        public static string GetValueString(float defaultValue, float addedValue)
        {
            return Combine(ToValue(defaultValue), addedValue, ToValue(Mathf.Abs(addedValue)));
        }

        private static string Combine(string defaultString, float addedValue, string addedString)
        {
            if (addedValue.IsZero())
            {
                return defaultString;
            }

            if (addedValue > 0f)
            {
                return string.Format("{0} ({1})", defaultString, ("+" + addedString).ToSelectString());
            }

            return string.Format("{0} ({1})", defaultString, ("-" + addedString).ToErrorString());
        }

        private static string ToPercent(float value)
        {
            // The 0.## format keeps at most two decimals and drops trailing zeros, so 0.125 shows
            // as "12.5%".
            return string.Format("{0:0.##}%", value * 100f);
        }

        private static string ToValue(float value)
        {
            return string.Format("{0:0.##}", value);
        }
    }
}
