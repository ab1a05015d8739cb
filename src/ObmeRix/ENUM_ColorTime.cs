namespace ObmeRix
{
    public enum ColorTimes
    {
        None = 0,       // no effect

        /// <summary>
        /// Implicit values: Duration 1, Repetitive 2, Permanental 3.
        /// </summary>
        Duration,       // Apply duration effect (while applying the effect)
        Repetitive,     // Apply duration effect (Loop iterations * effect application time)
        Permanental,    // Apply duration effect (indefinitely)
    }
}
