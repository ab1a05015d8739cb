namespace ObmeRix
{
    /// <summary>
    /// Byte-backed with implicit values: Renderer 1, Blend 2, Emission 3, WeaponEmission 4, Text 5.
    /// </summary>
    public enum ColorTypes : byte
    {
        None = 0,       // no effect

        Renderer,       // Renderer Effect
        Blend,          // Blend Effect
        Emission,       // Emission Effect
        WeaponEmission, // Weapon Emission
        Text,           // Text Effect
    }
}
