namespace ObmeRix
{
    // 렌더러 정렬 레이어. 이름이 정렬 레이어 이름입니다. (뒤에서 앞 순서)
    public enum GameSortingLayers
    {
        /// <summary>
        /// The member name must equal the sorting layer name, so renaming a member breaks the
        /// lookup.
        /// </summary>
        None = 0,

        MapObject,
        Monster,
        PlayerBehind,
        Player,
        PlayerFront,
    }
}
