namespace ObmeRix
{
    // 충돌/대상 레이어. 값은 레이어 번호 (GameLayer.ConvertMask: 1 << 값)
    public enum GameMasks
    {
        None = 0,

        /// <summary>
        /// These hold layer numbers, not masks, so they must go through ConvertMask before use as a
        /// mask.
        /// </summary>
        Player = GameLayer.Player,
        Monster = GameLayer.Monster,
    }
}
