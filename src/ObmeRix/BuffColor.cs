/*
 * Serializable buff colour settings: a core type, a weapon name, a duration and an interval. Clone
 * returns a new instance with those four fields copied.
 */
using UnityEngine;

namespace ObmeRix
{
    [System.Serializable]
    public class BuffColor
    {
        public CoreTypes ColorCore;
        public WeaponNames ColorWeapon;
        public float Duration;
        public float Interval;

        public BuffColor Clone()
        {
            var clone = new BuffColor
            {
                ColorCore = this.ColorCore,
                ColorWeapon = this.ColorWeapon,
                Duration = this.Duration,
                Interval = this.Interval,
            };

            return clone;
        }
    }
}
