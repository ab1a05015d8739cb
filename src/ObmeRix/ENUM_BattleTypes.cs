namespace ObmeRix
{
    // 전투 방 타입
    public enum BattleTypes
    {
        /// <summary>
        /// None is 0 and the default. The test types come after the real ones.
        /// </summary>
        None = 0,

        Annihilate,         // 섬멸
        MidBoss,            // 중간 보스
        Boss,               // 보스

        // # TEST
        PracticeRange,      // 연습장
        BossTest,           // 보스 테스트
    }
}
