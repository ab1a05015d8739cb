namespace ObmeRix
{
    // 게임 언어 (값은 언어 선택 토글의 순번, GameDataSetting.Language)
    public enum GameLanguages
    {
        /// <summary>
        /// The values are toggle indices, so the toggle order must match them. Keep them explicit.
        /// </summary>
        Korean = 0,             // 한국어
        English = 1,            // 영어
        ChineseSimplified = 2,  // 중국어 간체
        ChineseTraditional = 3, // 중국어 번체
        Japanese = 4,           // 일본어
        Russian = 5,            // 러시아어
        German = 6,             // 독일어
    }
}
