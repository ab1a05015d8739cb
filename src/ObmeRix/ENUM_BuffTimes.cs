namespace ObmeRix
{
    // 버프 적용 시간 타입 (BuffData.Time)
    public enum BuffTimes
    {
        /// <summary>
        /// Once is 0, so an unset time applies once.
        /// </summary>
        Once = 0,       // Apply once

        Duration,       // Apply duration effect (while applying the effect)
        Repetitive,     // Apply duration effect (Loop iterations * effect application time)
        ConditionalFV,  // Apply while the force velocity lasts (removed with the FV)
    }
}
