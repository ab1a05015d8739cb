// Stands in for DOTween (Demigiant): the paths of punch and shake tweens (DOPunch*, DOShake*).
using UnityEngine;

namespace DG.Tweening
{
    internal static class Oscillation
    {
        // Share of the punch at eased time e (0..1): 0 at the start, out to the punch, swinging back and forth
        // vibrato times with a strength that fades to 0 at the end. The swings to the other side are scaled by
        // elasticity (0: never past the start, 1: as far as the punch).
        internal static float Punch(float e, int vibrato, float elasticity)
        {
            int swings = Mathf.Max(1, vibrato);
            float wave = Mathf.Sin(e * swings * Mathf.PI);
            float amount = wave * (1f - e);
            if (wave < 0f)
            {
                amount *= Mathf.Clamp01(elasticity);
            }
            return amount;
        }

        // The points a shake passes: vibrato points a second (at least two), each strength away from the start
        // in a direction turned about half a turn from the last, give or take randomness degrees; with fadeOut
        // the distance shrinks along the way. The last point is the start.
        internal static Vector3[] ShakeWaypoints(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            Vector3[] waypoints = new Vector3[count];
            float angle = Random.Range(0f, 360f);
            for (int i = 0; i < count - 1; i++)
            {
                if (i > 0)
                {
                    angle = angle + 180f + Random.Range(-randomness, randomness);
                }
                float distance = fadeOut ? strength * (1f - (float)i / count) : strength;
                float radians = angle * Mathf.Deg2Rad;
                waypoints[i] = new Vector3(Mathf.Cos(radians) * distance, Mathf.Sin(radians) * distance, 0f);
            }
            waypoints[count - 1] = Vector3.zero;
            return waypoints;
        }

        // Offset at eased time e along the waypoints, starting from zero, one equal stretch per waypoint.
        internal static Vector3 AlongWaypoints(Vector3[] waypoints, float e)
        {
            float at = Mathf.Clamp01(e) * waypoints.Length;
            int index = Mathf.Min(Mathf.FloorToInt(at), waypoints.Length - 1);
            Vector3 from = index == 0 ? Vector3.zero : waypoints[index - 1];
            return Vector3.LerpUnclamped(from, waypoints[index], at - index);
        }
    }
}
