/*
 * Converts between hex strings and Unity colors and maps game enums to colors from the color data.
 * Each lookup builds a ColorNames member name from a prefix plus the enum's name, parses it and
 * fetches that data. A name that doesn't parse or has no data gives white, or EmissionClear for
 * emission names, so missing entries fall back instead of throwing.
 */
using System;
using System.Globalization;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    //
    // 색 변환과 게임 요소(등급, 코어 속성, 무기, 특성)의 색.
    // 요소의 색은 컬러 데이터(ColorNames: Text*, Emission*, TextPassiveType*)에서 찾습니다.
    //
    public static class ColorEx
    {
        /// <summary>
        /// "RRGGBB", "RRGGBBAA" ('#' 생략 가능) 를 색으로 바꿉니다.
        /// </summary>
        public static Color HexToColor(this string hex, float alpha = 1f)
        {
            // Null or empty input gives white scaled by alpha, without logging.
            if (string.IsNullOrEmpty(hex))
            {
                return new Color(1f, 1f, 1f, alpha);
            }

            if (hex[0] == '#')
            {
                hex = hex.Substring(1);
            }

            uint value;
            // Only 6 or 8 hex digits are accepted; anything else logs and returns the same white.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                Log.Error("색 문자열을 변환할 수 없습니다. hex: {0}", hex);
                return new Color(1f, 1f, 1f, alpha);
            }

            if (hex.Length == 6)
            {
                // Six digits get an opaque alpha byte appended: "FF8000" becomes 0xFF8000FF,
                // giving r 1, g 128/255, b 0 and a 1 before multiplying by alpha.
                value = (value << 8) | 0xFF;
            }

            float r = ((value >> 24) & 0xFF) / 255f;
            float g = ((value >> 16) & 0xFF) / 255f;
            float b = ((value >> 8) & 0xFF) / 255f;
            float a = (value & 0xFF) / 255f;
            return new Color(r, g, b, a * alpha);
        }

        /// <summary>
        /// 리치 텍스트용 "#RRGGBB" (불투명하지 않으면 "#RRGGBBAA")
        /// </summary>
        public static string ColorToHex(Color color)
        {
            string hex = string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
            // Alpha is appended only when below 1: a = 0.5 rounds to 128, giving "#RRGGBB80".
            if (color.a < 1f)
            {
                hex += ToByte(color.a).ToString("X2");
            }
            return hex;
        }

        public static Color ToTextColor(this CoreTypes coreType)
        {
            return FindColor("Text" + coreType.ToString());
        }

        public static Color ToTextColor(this WeaponNames weaponName)
        {
            return FindColor("Text" + weaponName.ToString());
        }

        /// <summary>
        /// 코어 속성 색의 "RRGGBB" ('#' 없음)
        /// </summary>
        public static string ToTextHex(this CoreTypes coreType)
        {
            // Only the leading '#' is removed, so a translucent color yields eight digits.
            return ColorToHex(ToTextColor(coreType)).Substring(1);
        }

        /// <summary>
        /// 코어가 속한 속성 색의 "RRGGBB" ('#' 없음)
        /// </summary>
        public static string ToTextHex(this CoreNames coreName)
        {
            CoreData coreData = JsonDataManager.FindCoreDataClone(coreName);
            // Missing core data falls back to CoreTypes.None, which is looked up like any other
            // type.
            CoreTypes coreType = coreData != null ? coreData.Type : CoreTypes.None;
            return ToTextHex(coreType);
        }

        public static Color ToColor(this GradeNames gradeName, float alpha = 1f)
        {
            Color color = FindColor("Text" + gradeName.ToString());
            color.a *= alpha;
            return color;
        }

        public static Color ToColor(this CharacterTraitTypes traitType, float alpha = 1f)
        {
            Color color = FindColor("TextPassiveType" + traitType.ToString());
            color.a *= alpha;
            return color;
        }

        public static Color ToEmissionColor(this CoreTypes coreType)
        {
            return FindColor("Emission" + coreType.ToString());
        }

        public static ColorNames ToEmissionColorName(this CoreTypes coreType)
        {
            return FindEmissionColorName(coreType.ToString());
        }

        public static ColorNames ToEmissionColorName(this WeaponNames weaponName)
        {
            return FindEmissionColorName(weaponName.ToString());
        }

        private static ColorNames FindEmissionColorName(string name)
        {
            ColorNames colorName;
            if (Enum.TryParse("Emission" + name, out colorName))
            {
                return colorName;
            }
            return ColorNames.EmissionClear;
        }

        private static Color FindColor(string colorNameString)
        {
            ColorNames colorName;
            if (Enum.TryParse(colorNameString, out colorName))
            {
                ColorData colorData = JsonDataManager.FindColorDataClone(colorName);
                // Data whose Name is None is treated as not found.
                if (colorData != null && colorData.Name != ColorNames.None)
                {
                    return colorData.Color;
                }
            }
            return Color.white;
        }

        private static int ToByte(float value)
        {
            // Rounds to the nearest step and clamps, so values outside 0..1 become 0 or 255.
            return Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
        }
    }
}
