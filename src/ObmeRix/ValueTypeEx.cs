/*
 * Extension helpers on numbers: approximate float comparisons, a sign-aware difference, formatting
 * of values and seconds as text, and conversion of integers into sprite-tag or sprite-name
 * strings. The sprite conversions all go through the private ToWordString, which first turns each
 * digit and the comma separator into a word, and then map those words onto sprite indices or
 * names. The public variants differ mainly in the index or name range they map to.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 참조: 값 형식 EX
    /// </summary>
    public static class ValueTypeEx
    {
        /// <summary>
        /// 값의 형식이 단정밀도 부동 소수점 수(float 형식) 일 때, 입력 값이 '0'인지 부동 소수점 오차 범위 내에서 근사한 값인 경우를 확인합니다 받은 값이 0 일 근사하면 True를 반환
        /// </summary>
        public static bool IsZero(this float value)
        {
            return Mathf.Approximately(0, value);
        }

        public static bool IsEqual(this float value1, float value2)
        {
            // Compares with Mathf.Approximately instead of ==, so two results of different float
            // arithmetic that land a rounding step apart compare equal.
            return Mathf.Approximately(value1, value2);
        }

        public static bool IsNaN(this float value)
        {
            return float.IsNaN(value);
        }

        public static float GetDifference(this float value1, float value2)
        {
            // Gives the distance between the two values by sign case: with the same sign it
            // subtracts and takes the magnitude, so -7 and -2 give 5; with value1 negative and
            // value2 positive it adds the magnitudes, so -3 and 4 give 7.
            if (value1 > 0 && value2 > 0)
            {
                return Mathf.Abs(value1 - value2);
            }
            else if (value1 < 0 && value2 < 0)
            {
                return Mathf.Abs(value1 - value2);
            }
            else if (value1 < 0 && value2 > 0)
            {
                return Mathf.Abs(value1) + value2;
            }
            else
            {
                // Every other case, including a zero value or value1 positive with value2
                // negative, returns value1 plus the magnitude of value2, so 3 and -2 give 5.
                return value1 + Mathf.Abs(value2);
            }
        }

        public static string[] ToStringForDesc(this float[] values)
        {
            string[] result = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // The absolute value is written back into the input array, so the caller's array
                // holds magnitudes afterwards.
                values[i] = Mathf.Abs(values[i]);
                // The 0.## format keeps at most two decimals and drops trailing zeros: -1.5 gives
                // 1.5, 2.346 gives 2.35 and 3 gives 3.
                result[i] = string.Format("{0:0.##}", values[i]);
            }

            return result;
        }

        /// <summary>
        /// 0) ToString
        /// </summary>
        public static string ToPriceString(this int self)
        {
            // '#' placeholders print only significant digits, so 0 formats as an empty string, and
            // with no fractional part the decimal point is dropped, so 1500 gives 1500.
            return self.ToString("######.#");
        }

        /// <summary>
        /// '시간' 단위의 문자열
        /// </summary>
        public static string ToTimeString(this int self)
        {
            // Splits a count of seconds into hours, minutes and seconds and picks the shortest
            // form: 3725 gives 1:02:05, 125 gives 2:05 and 45 gives 0:45. Hours and minutes use ##
            // so they get no leading zero.
            int hour = 0;
            int min = 0;
            int sec = 0;

            if (self >= 60 * 60)
            {
                // self / 3600 is already integer division, so FloorToInt only converts the result;
                // 7300 gives 2.
                hour = Mathf.FloorToInt(self / 3600);
            }
            if (self >= 60)
            {
                // Seconds left after whole hours, held here only to derive minutes: 3725 leaves
                // 125, giving 2 minutes.
                sec = self - (hour * 60 * 60);
                min = Mathf.FloorToInt(sec / 60);
            }
            // The final seconds are the full count minus whole hours and minutes, 3725 − 3600 −
            // 120 = 5. Input below 60, including a negative one, skips both tiers and keeps the
            // whole value here.
            sec = Mathf.FloorToInt(self - (hour * 60 * 60) - (min * 60));

            if (hour > 0)
            {
                return string.Format("{0:##}:{1:00}:{2:00}", hour, min, sec);
            }

            if (min > 0)
            {
                return string.Format("{0:##}:{1:00}", min, sec);
            }

            return string.Format("0:{0:00}", sec);
        }

        /// <summary>
        /// '시간' 단위의 문자열
        /// </summary>
        public static string ToTimeString(this float self)
        {
            // Float version of the same split; hours and minutes come from FloorToInt, and the
            // last FloorToInt drops fractional seconds, so 59.9 gives 0:59 and 3725.7 gives
            // 1:02:05.
            float hour = 0;
            float min = 0;
            float sec = 0;

            if (self >= 60 * 60)
            {
                hour = Mathf.FloorToInt(self / 3600);
            }
            if (self >= 60)
            {
                sec = self - (hour * 60 * 60);
                min = Mathf.FloorToInt(sec / 60);
            }
            sec = Mathf.FloorToInt(self - (hour * 60 * 60) - (min * 60));

            if (hour > 0)
            {
                return string.Format("{0:##}:{1:00}:{2:00}", hour, min, sec);
            }

            if (min > 0)
            {
                return string.Format("{0:##}:{1:00}", min, sec);
            }

            return string.Format("0:{0:00}", sec);
        }

        public static string ToTimerString(this float self)
        {
            // Always prints three two-digit fields with no shortest-form choice: 45 gives 00:00:45
            // and 3725.5 gives 01:02:05.
            float hour = 0;
            float min = 0;
            float sec = 0;

            if (self >= 60 * 60)
            {
                hour = Mathf.FloorToInt(self / 3600);
            }
            if (self >= 60)
            {
                sec = self - (hour * 60 * 60);
                min = Mathf.FloorToInt(sec / 60);
            }
            sec = Mathf.FloorToInt(self - (hour * 60 * 60) - (min * 60));

            return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
        }

        private static string ToWordString(this int self)
        {
            // Formats with N0 to get group separators, then replaces each digit with a word and
            // the comma with 'rest', so 1234 becomes onerestwothreefour. The word stage lets
            // callers then swap words for tags such as index=10 without later digit replacements
            // rewriting the digits inside those tags. Only the comma is mapped; a minus sign, or
            // another culture's separator, passes through unchanged.
            return self.ToString("N0").Replace("1", "one").Replace("2", "two").Replace("3", "three")
                .Replace("4", "four").Replace("5", "five").Replace("6", "six").Replace("7", "seven")
                .Replace("8", "eight").Replace("9", "nine").Replace("0", "zero").Replace(",", "rest");
        }

        public static string ToPriceSpriteString(this int self)
        {
            // Maps the words to sprite tags 0 to 10; 1234 yields the tags with indices 0, 10, 1, 2
            // and 3 in that order.
            return self.ToWordString()
                .Replace("one", "<sprite index=0>")
                .Replace("two", "<sprite index=1>")
                .Replace("three", "<sprite index=2>")
                .Replace("four", "<sprite index=3>")
                .Replace("five", "<sprite index=4>")
                .Replace("six", "<sprite index=5>")
                .Replace("seven", "<sprite index=6>")
                .Replace("eight", "<sprite index=7>")
                .Replace("nine", "<sprite index=8>")
                .Replace("zero", "<sprite index=9>")
                .Replace("rest", "<sprite index=10>");
        }

        public static string ToPriceSpriteStringRed(this int self)
        {
            // Same mapping shifted by 11, to tags 11 to 21.
            return self.ToWordString()
                .Replace("one", "<sprite index=11>")
                .Replace("two", "<sprite index=12>")
                .Replace("three", "<sprite index=13>")
                .Replace("four", "<sprite index=14>")
                .Replace("five", "<sprite index=15>")
                .Replace("six", "<sprite index=16>")
                .Replace("seven", "<sprite index=17>")
                .Replace("eight", "<sprite index=18>")
                .Replace("nine", "<sprite index=19>")
                .Replace("zero", "<sprite index=20>")
                .Replace("rest", "<sprite index=21>");
        }

        public static string ToPriceSpriteStringStack(this int self, StackNames stackName)
        {
            string result = null;
            // Picks a tag range by stack name: the three groups map to 22–32, 33–43 and 44–54 in
            // the same digit order as ToPriceSpriteString, Heat and HamsterBall return the plain
            // decimal string, and any other name falls to the default and returns null.
            switch (stackName)
            {
                case StackNames.Ignition:
                case StackNames.Executor:
                case StackNames.SniperAmmo3Bleeding:
                case StackNames.RazorBleeding:
                case StackNames.GigaDrillBleeding:
                    {
                        result = self.ToWordString();
                        result = result.Replace("one", "<sprite index=22>");
                        result = result.Replace("two", "<sprite index=23>");
                        result = result.Replace("three", "<sprite index=24>");
                        result = result.Replace("four", "<sprite index=25>");
                        result = result.Replace("five", "<sprite index=26>");
                        result = result.Replace("six", "<sprite index=27>");
                        result = result.Replace("seven", "<sprite index=28>");
                        result = result.Replace("eight", "<sprite index=29>");
                        result = result.Replace("nine", "<sprite index=30>");
                        result = result.Replace("zero", "<sprite index=31>");
                        result = result.Replace("rest", "<sprite index=32>");
                        return result;
                    }
                case StackNames.Frozen:
                    {
                        result = self.ToWordString();
                        result = result.Replace("one", "<sprite index=33>");
                        result = result.Replace("two", "<sprite index=34>");
                        result = result.Replace("three", "<sprite index=35>");
                        result = result.Replace("four", "<sprite index=36>");
                        result = result.Replace("five", "<sprite index=37>");
                        result = result.Replace("six", "<sprite index=38>");
                        result = result.Replace("seven", "<sprite index=39>");
                        result = result.Replace("eight", "<sprite index=40>");
                        result = result.Replace("nine", "<sprite index=41>");
                        result = result.Replace("zero", "<sprite index=42>");
                        result = result.Replace("rest", "<sprite index=43>");
                        return result;
                    }
                case StackNames.Odachi:
                case StackNames.RapidSlash:
                case StackNames.PoisonousMushroomPoisoning:
                    {
                        result = self.ToWordString();
                        result = result.Replace("one", "<sprite index=44>");
                        result = result.Replace("two", "<sprite index=45>");
                        result = result.Replace("three", "<sprite index=46>");
                        result = result.Replace("four", "<sprite index=47>");
                        result = result.Replace("five", "<sprite index=48>");
                        result = result.Replace("six", "<sprite index=49>");
                        result = result.Replace("seven", "<sprite index=50>");
                        result = result.Replace("eight", "<sprite index=51>");
                        result = result.Replace("nine", "<sprite index=52>");
                        result = result.Replace("zero", "<sprite index=53>");
                        result = result.Replace("rest", "<sprite index=54>");
                        return result;
                    }
                case StackNames.Heat:
                case StackNames.HamsterBall:
                    {
                        return self.ToString();
                    }
                default:
                    break;
            }

            return result;
        }

        public static string ToPriceSpriteName(this int self)
        {
            // Produces sprite names ui_pixel_font_0 to ui_pixel_font_10 joined with no separator,
            // so 12 becomes ui_pixel_font_0ui_pixel_font_1.
            return self.ToWordString()
                .Replace("one", "ui_pixel_font_0")
                .Replace("two", "ui_pixel_font_1")
                .Replace("three", "ui_pixel_font_2")
                .Replace("four", "ui_pixel_font_3")
                .Replace("five", "ui_pixel_font_4")
                .Replace("six", "ui_pixel_font_5")
                .Replace("seven", "ui_pixel_font_6")
                .Replace("eight", "ui_pixel_font_7")
                .Replace("nine", "ui_pixel_font_8")
                .Replace("zero", "ui_pixel_font_9")
                .Replace("rest", "ui_pixel_font_10");
        }

        public static string ToPriceSpriteNameRed(this int self)
        {
            // Same as ToPriceSpriteName, with names numbered 11 to 21.
            return self.ToWordString()
                .Replace("one", "ui_pixel_font_11")
                .Replace("two", "ui_pixel_font_12")
                .Replace("three", "ui_pixel_font_13")
                .Replace("four", "ui_pixel_font_14")
                .Replace("five", "ui_pixel_font_15")
                .Replace("six", "ui_pixel_font_16")
                .Replace("seven", "ui_pixel_font_17")
                .Replace("eight", "ui_pixel_font_18")
                .Replace("nine", "ui_pixel_font_19")
                .Replace("zero", "ui_pixel_font_20")
                .Replace("rest", "ui_pixel_font_21");
        }

    }
}
