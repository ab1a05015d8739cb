/*
 * Holds one row of a localized string table: a key, the number of format arguments its text
 * expects, and one text for each supported language. GetString picks the text for the language in
 * the game settings. It uses English when no settings are loaded. When the chosen text is null or
 * empty, it falls back to the English text, and it returns an empty string if English is missing
 * too.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    /// <summary>
    /// 문자열 데이터 (언어별 문자열)
    /// </summary>
    [Serializable]
    public class StringData : IData<string>
    {
        public string Key;
        public int Arguments;                           // 문자열 서식에 들어가는 인자 수

        public string Korean;
        public string English;
        public string ChineseSimplified;
        public string ChineseTraditional;
        public string Japanese;
        public string Russian;
        public string German;

        public string GetKey()
        {
            return Key;
        }

        /// <summary>
        /// Nothing is derived from the loaded fields, so there is no work after parsing.
        /// </summary>
        public void ParseData()
        {
        }

        /// <summary>
        /// 데이터 테이블에서 읽어온 문자열인지 확인 (찾지 못한 문자열은 Key 가 비어있음)
        /// </summary>
        public bool IsVaild()
        {
            return !string.IsNullOrEmpty(Key);
        }

        /// <summary>
        /// 설정된 언어의 문자열. 그 언어의 문자열이 없다면 영어 문자열을 반환합니다.
        /// </summary>
        public string GetString()
        {
            GameLanguages language = GameLanguages.English;
            if (GameApp.data != null)
            {
                language = GameApp.data.setting.GetLanguage();
            }

            string content = GetString(language);
            if (string.IsNullOrEmpty(content))
            {
                content = English;
            }

            // The ?? means callers never get null, even when the English text is also null.
            return content ?? string.Empty;
        }

        private string GetString(GameLanguages language)
        {
            switch (language)
            {
                case GameLanguages.Korean:
                    return Korean;
                case GameLanguages.English:
                    return English;
                case GameLanguages.ChineseSimplified:
                    return ChineseSimplified;
                case GameLanguages.ChineseTraditional:
                    return ChineseTraditional;
                case GameLanguages.Japanese:
                    return Japanese;
                case GameLanguages.Russian:
                    return Russian;
                case GameLanguages.German:
                    return German;
                default:
                    // Any language value without a case here reads the English text.
                    return English;
            }
        }

        public StringData Clone()
        {
            // MemberwiseClone copies the fields shallowly. All fields are strings or ints, so
            // assigning a field on the copy leaves the original unchanged.
            return (StringData)MemberwiseClone();
        }
    }
}
