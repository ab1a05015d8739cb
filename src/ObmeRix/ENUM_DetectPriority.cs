namespace ObmeRix
{
    // 탐지 우선순위 Enum
    public enum DetectPriorityTypes
    {
        None = 0,

        /// <summary>
        /// default(DetectPriorityTypes) is None (0), not Distance (1).
        /// </summary>
        Distance,                   // 거리        (가장 가까운 대상 제일 우선)  - 디폴트         
        CharacterType,              // 캐릭터 타입 (보스 제일 우선)
        RemainingVital,             // 남은 체력   (체력이 낮은 대상 제일 우선) 
        RemainingHealthAndDistance, // 남은 체력과 거리의 값이 합산해서 제일 낮은..
    }
}
