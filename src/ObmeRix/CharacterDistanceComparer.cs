/*
 * Orders characters by straight-line distance from a point set at construction, nearest first.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ObmeRix
{
    public class CharacterDistanceComparer : IComparer<Character>
    {
        /// <summary>
        /// This is the reference point for every comparison. It is set once, so one comparer serves
        /// exactly one origin.
        /// </summary>
        private Vector3 targetPosition;

        public CharacterDistanceComparer(Vector3 targetPosition)
        {
            this.targetPosition = targetPosition;
        }

        public int Compare(Character a, Character b)
        {
            float distance_a = Vector3.Distance(a.position, targetPosition);
            float distance_b = Vector3.Distance(b.position, targetPosition);
            // The order is ascending: a at 3 units and b at 5 units gives a negative result, so a
            // sorts first.
            return distance_a.CompareTo(distance_b);
        }
    }
}
