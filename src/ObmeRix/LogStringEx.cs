using System;

namespace ObmeRix
{
    //
    // 로그와 개발용 GUI 에 쓰는 문자열.
    //
    public static class LogStringEx
    {
        /// <summary>
        /// 구분용 색 팔레트 ("RRGGBB")
        /// </summary>
        public static readonly string[] kPaletteColor = new string[]
        {
            "FF595E", // red
            "FFCA3A", // yellow
            "8AC926", // green
            "1982C4", // blue
            "6A4C93", // purple
            "FF924C", // orange
            "52A675", // teal
            "4267AC", // navy
            "B5A6C9", // lavender
            "F9F9F9", // white
        };

        /// <summary>
        /// Includes the leading '#', unlike the palette entries.
        /// </summary>
        private const string kHitmarkColor = "#F8BF24";

        /// <summary>
        /// 이름(TID). 예: Chainsaw(10011)
        /// </summary>
        public static string ToLogString<TEnum>(this TEnum name) where TEnum : struct, Enum
        {
            return string.Format("{0}({1})", name.ToString(), BitConvert.Enum32ToInt(name));
        }

        /// <summary>
        /// 표시 이름(이름). 예: 공격 속도(AttackSpeed)
        /// </summary>
        public static string ToNameLogString(this StatNames statName)
        {
            return string.Format("{0}({1})", StringGetter.GetStatName(statName), statName.ToString());
        }

        /// <summary>
        /// 소수점 digits 자리까지의 수치
        /// </summary>
        public static string ToStatString(this float value, int digits = 2)
        {
            // With zero or negative digits the value is rounded to a whole number, for example 2.6
            // gives "3".
            if (digits <= 0)
            {
                return value.ToString("0");
            }
            // '#' drops trailing zeros. With digits 2, 1.50 gives "1.5", 2 gives "2" and 1.256
            // gives "1.26".
            return value.ToString("0." + new string('#', digits));
        }

        public static string ToHitmarkString(this int value)
        {
            return string.Format("<color={0}>{1}</color>", kHitmarkColor, value);
        }

        public static string ToHitmarkString(this float value)
        {
            return string.Format("<color={0}>{1}</color>", kHitmarkColor, value.ToStatString());
        }

        /// <summary>
        /// 비교 값보다 크면 강조, 작으면 오류 색으로 표시합니다.
        /// </summary>
        public static string ToHitmarkString(this float value, float compareValue)
        {
            // The comparison is exact, so values that differ only by float error still get the
            // select or error colour.
            if (value > compareValue)
            {
                return value.ToStatString().ToSelectString();
            }
            if (value < compareValue)
            {
                return value.ToStatString().ToErrorString();
            }
            return value.ToHitmarkString();
        }

        public static string ToBoolString(this bool value)
        {
            return value ? "True".ToSelectString() : "False".ToDisableString();
        }

        /// <summary>
        /// 0이 아니면 강조, 0이면 비활성 색으로 표시합니다. (입력 축 값)
        /// </summary>
        public static string ToBoolFloatString(this float value)
        {
            string text = value.ToStatString();
            return value.IsZero() ? text.ToDisableString() : text.ToSelectString();
        }
    }
}
