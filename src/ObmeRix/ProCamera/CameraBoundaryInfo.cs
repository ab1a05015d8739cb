/*
 * Holds serializable camera boundary settings: a master switch, plus an enable flag and a limit
 * value for each of top, bottom, left and right.
 */
using UnityEngine;

namespace ObmeRix.ProCamera
{
    [System.Serializable]
    public class CameraBoundaryInfo
    {
        public bool UseCameraBoundaries = false;

        public bool UseTopBoundary = false;
        public float TopBoundary;

        public bool UseBottomBoundary = false;
        public float BottomBoundary;

        public bool UseLeftBoundary = false;
        public float LeftBoundary;

        public bool UseRightBoundary = false;
        public float RightBoundary;
    }
}
