namespace ObmeRix
{
    // 폰트 타입 (FontAsset)
    public enum FontTypes
    {
        /// <summary>
        /// None is 0. Title starts at 1.
        /// </summary>
        None = 0,

        Title,          // 제목
        Content,        // 본문
        Content2,       // 본문2
        InGame,         // 인게임
        Number,         // 숫자
    }
}
