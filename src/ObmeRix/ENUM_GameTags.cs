namespace ObmeRix
{
    // 게임 오브젝트 태그. 이름이 태그 문자열입니다. (GameTag.SetTag / CompareTag)
    public enum GameTags
    {
        /// <summary>
        /// The member name is used as the tag string, so renaming a member breaks tag checks.
        /// </summary>
        None = 0,

        Untagged,
        Character,
        Vital,
        Sensor,
        Ground,
        Through,
        Slippery,
    }
}
