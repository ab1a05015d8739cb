namespace ObmeRix
{
    public enum BuffTimes
    {
        None = 0,

        Once,           // 한 번 적용
        Duration,       // 지속 시간 동안 적용
        Repetitive,     // 지속 시간 동안 간격마다 반복 적용
        ConditionalFV,  // FV 가 끝날 때 해제
    }
}
