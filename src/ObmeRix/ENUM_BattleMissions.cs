namespace ObmeRix
{
    // 전투 미션 (HUDMission)
    public enum BattleMissions
    {
        /// <summary>
        /// Values follow declaration order from 0, so inserting a mission renumbers the rest.
        /// </summary>
        KillAllMonsters = 0,    // 모든 몬스터 처치
        OperatePort,            // 포트 조작
        Collect,                // 수집
        LockedDoor,             // 잠긴 문 열기
        Teleport,               // 텔레포트
        Reward,                 // 보상 획득
    }
}
