namespace ObmeRix
{
    // 게임 상수 테이블의 이름 (JsonDataManager.FindGameConstantValue)
    public enum GameConstantNames
    {
        // # PLAYER CHARACTER
        DEFAULT_PLAYER_CHARACTER_EXP_MAX = 0,       // 캐릭터 레벨업 기본 경험치
        /// <summary>
        /// Values count on from the explicit 0, so DEFAULT_POSITION_MAX_Y is 2.
        /// </summary>
        DEFAULT_PLAYER_CHARACTER_EXP_GROWTH,        // 캐릭터 레벨당 경험치 증가량

        // # POSITION
        DEFAULT_POSITION_MAX_Y,                     // 몬스터 순찰 최대 높이
    }
}
