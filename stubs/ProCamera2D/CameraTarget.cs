// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.CameraTarget, one thing the camera follows.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [System.Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        // How much the target pulls the camera, horizontally and vertically.
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;

        public Vector3 TargetPosition
        {
            get { return TargetTransform.position + (Vector3)TargetOffset; }
        }
    }
}
