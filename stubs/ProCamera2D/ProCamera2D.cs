// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2D, the 2D camera rig.
// Kept as state, nothing is drawn: each LateUpdate it moves its transform (x, y) towards the weighted middle of its
// camera targets plus its offsets (fractions of half the view), smoothed per axis, kept inside the boundaries a
// ProCamera2DTriggerBoundaries set; then it adds this frame's influences (a shake) and eases the camera's size
// towards the zoom a ProCamera2DTriggerZoom asked for (a multiplier works on the size the game last gave the camera).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public bool FollowHorizontal = true;
        public bool FollowVertical = true;
        // Seconds it takes (about) to catch up with the targets; 0 sticks to them.
        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;
        // Shift of the followed point, as a fraction of half the view's width and height.
        public float OffsetX;
        public float OffsetY;

        public Camera GameCamera;

        // The camera's size as the game last set it (not as a zoom did); a zoom multiplier is taken from it.
        internal float BaseSize;

        private readonly List<Vector2> influences = new List<Vector2>();
        private Vector2 appliedInfluence;

        private bool hasBoundaries;
        private bool useLeftBoundary, useRightBoundary, useTopBoundary, useBottomBoundary;
        private float leftBoundary, rightBoundary, topBoundary, bottomBoundary;

        private bool zooming;
        private float zoom;
        private bool zoomAsMultiplier;
        private float zoomSmoothness;
        private float writtenSize = -1f;

        private void Awake()
        {
            Instance = this;
            if (GameCamera == null)
            {
                GameCamera = GetComponent<Camera>();
            }
            BaseSize = GameCamera != null ? GameCamera.orthographicSize : 0f;
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            CameraTarget target = new CameraTarget();
            target.TargetTransform = targetTransform;
            target.TargetInfluenceH = targetInfluenceH;
            target.TargetInfluenceV = targetInfluenceV;
            target.TargetOffset = targetOffset;
            CameraTargets.Add(target);

            if (duration > 0f)
            {
                // The target's pull grows from nothing over the duration.
                target.TargetInfluenceH = 0f;
                target.TargetInfluenceV = 0f;
                StartCoroutine(AdjustTargetInfluence(target, targetInfluenceH, targetInfluenceV, duration, false));
            }
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            for (int i = CameraTargets.Count - 1; i >= 0; i--)
            {
                CameraTarget target = CameraTargets[i];
                if (target.TargetTransform != targetTransform)
                {
                    continue;
                }
                if (duration > 0f)
                {
                    StartCoroutine(AdjustTargetInfluence(target, 0f, 0f, duration, true));
                }
                else
                {
                    CameraTargets.RemoveAt(i);
                }
            }
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            if (duration > 0f)
            {
                for (int i = 0; i < CameraTargets.Count; i++)
                {
                    StartCoroutine(AdjustTargetInfluence(CameraTargets[i], 0f, 0f, duration, true));
                }
                return;
            }
            CameraTargets.Clear();
        }

        // Adds a shift to the camera for this frame only (what a shake does every frame).
        public void ApplyInfluence(Vector2 influence)
        {
            influences.Add(influence);
        }

        internal void SetBoundaries(bool useLeft, float left, bool useRight, float right, bool useTop, float top, bool useBottom, float bottom)
        {
            hasBoundaries = useLeft || useRight || useTop || useBottom;
            useLeftBoundary = useLeft;
            leftBoundary = left;
            useRightBoundary = useRight;
            rightBoundary = right;
            useTopBoundary = useTop;
            topBoundary = top;
            useBottomBoundary = useBottom;
            bottomBoundary = bottom;
        }

        // Eases the camera's size to zoom: the base size divided by it (asMultiplier), or zoom itself.
        internal void ZoomTo(float zoom, bool asMultiplier, float smoothness)
        {
            zooming = true;
            this.zoom = zoom;
            zoomAsMultiplier = asMultiplier;
            zoomSmoothness = smoothness;
        }

        private IEnumerator AdjustTargetInfluence(CameraTarget target, float influenceH, float influenceV, float duration, bool removeAtEnd)
        {
            float startH = target.TargetInfluenceH;
            float startV = target.TargetInfluenceV;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / duration);
                target.TargetInfluenceH = Mathf.Lerp(startH, influenceH, t);
                target.TargetInfluenceV = Mathf.Lerp(startV, influenceV, t);
                yield return null;
            }
            if (removeAtEnd)
            {
                CameraTargets.Remove(target);
            }
        }

        private void LateUpdate()
        {
            float deltaTime = Time.deltaTime;
            Vector3 position = transform.position;
            position.x -= appliedInfluence.x;
            position.y -= appliedInfluence.y;

            Vector2 halfView = HalfViewSize();

            float sumH = 0f, sumV = 0f, weightH = 0f, weightV = 0f;
            for (int i = CameraTargets.Count - 1; i >= 0; i--)
            {
                CameraTarget target = CameraTargets[i];
                if (target.TargetTransform == null)
                {
                    CameraTargets.RemoveAt(i);
                    continue;
                }
                Vector3 targetPosition = target.TargetPosition;
                sumH += targetPosition.x * target.TargetInfluenceH;
                weightH += target.TargetInfluenceH;
                sumV += targetPosition.y * target.TargetInfluenceV;
                weightV += target.TargetInfluenceV;
            }
            if (FollowHorizontal && weightH > 0f)
            {
                float goal = sumH / weightH + OffsetX * halfView.x;
                position.x = Approach(position.x, goal, HorizontalFollowSmoothness, deltaTime);
            }
            if (FollowVertical && weightV > 0f)
            {
                float goal = sumV / weightV + OffsetY * halfView.y;
                position.y = Approach(position.y, goal, VerticalFollowSmoothness, deltaTime);
            }

            if (hasBoundaries)
            {
                position.x = Bound(position.x, useLeftBoundary, leftBoundary + halfView.x, useRightBoundary, rightBoundary - halfView.x);
                position.y = Bound(position.y, useBottomBoundary, bottomBoundary + halfView.y, useTopBoundary, topBoundary - halfView.y);
            }

            Vector2 influence = Vector2.zero;
            for (int i = 0; i < influences.Count; i++)
            {
                influence += influences[i];
            }
            influences.Clear();
            appliedInfluence = influence;
            position.x += influence.x;
            position.y += influence.y;
            transform.position = position;

            if (GameCamera == null)
            {
                return;
            }
            float size = GameCamera.orthographicSize;
            if (size != writtenSize)
            {
                BaseSize = size;
            }
            if (zooming)
            {
                float targetSize = zoomAsMultiplier ? (zoom != 0f ? BaseSize / zoom : BaseSize) : zoom;
                size = Approach(size, targetSize, zoomSmoothness, deltaTime);
                if (Mathf.Abs(size - targetSize) < 0.001f)
                {
                    size = targetSize;
                    zooming = false;
                }
                GameCamera.orthographicSize = size;
                writtenSize = size;
            }
        }

        // Half the width and height of what the camera sees, in world units.
        private Vector2 HalfViewSize()
        {
            if (GameCamera == null)
            {
                return Vector2.zero;
            }
            float halfHeight = GameCamera.orthographicSize;
            return new Vector2(halfHeight * GameCamera.aspect, halfHeight);
        }

        private static float Approach(float current, float goal, float smoothness, float deltaTime)
        {
            if (smoothness <= 0f)
            {
                return goal;
            }
            return Mathf.Lerp(current, goal, 1f - Mathf.Exp(-deltaTime / smoothness));
        }

        // Keeps value between min and max (each if used); when the space is narrower than the view, centres it.
        private static float Bound(float value, bool useMin, float min, bool useMax, float max)
        {
            if (useMin && useMax && min > max)
            {
                return (min + max) * 0.5f;
            }
            if (useMin && value < min)
            {
                value = min;
            }
            if (useMax && value > max)
            {
                value = max;
            }
            return value;
        }
    }
}
