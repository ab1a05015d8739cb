namespace ObmeRix
{
    public enum CoreTypes
    {
        None = 0,

        /// <summary>
        /// Implicit: Electric 1, Ignition 2, Frozen 3, Wind 4, Toughness 5, Duo 6, Random 7.
        /// </summary>
        Electric,               // ELECTRIC
        Ignition,               // IGNITION
        Frozen,                 // FROZEN
        Wind,                   // WIND
        Toughness,              // TOUGHNESS
        Duo,                    // COMPLEX
        Random,                 // 무작위 코어 선택 효과(미선택/기본) // Core(Base, Random effect, etc)
    }
}
