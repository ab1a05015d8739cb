namespace ObmeRix
{
    // 볼륨 설정 타입
    public enum AudioTypes
    {
        /// <summary>
        /// Master is 0 and the default value of a field.
        /// </summary>
        Master = 0,     // 전체
        Music,          // 배경음
        SFX,            // 효과음
    }
}
