// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ShakePreset, a named shake
// (the asset's name is what ProCamera2DShake.Shake(name) looks for).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset : ScriptableObject
    {
        // Farthest shift on each axis, in world units.
        public Vector2 Strength = new Vector2(1f, 1f);
        public float Duration = 0.5f;
        // Changes of direction per second.
        public int Vibrato = 10;
        // Degrees a new direction may stray from the opposite of the last one.
        public float Randomness = 45f;
        // Seconds it takes (about) to reach each new point; 0 jumps.
        public float Smoothness = 0.1f;
        public bool IgnoreTimeScale;
    }
}
