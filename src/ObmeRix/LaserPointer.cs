/*
 * Draws a horizontal 2D laser line while IsAiming is set. Each LateUpdate casts a ray from the
 * line renderer's position in the facing direction. The line then ends at the first hit on
 * TargetLayer, or at Distance when nothing is hit.
 */
using UnityEngine;


namespace ObmeRix
{
    public class LaserPointer : XBehaviour
    {
        public LineRenderer LineRenderer;
        public LayerMask TargetLayer;
        public float Distance;
        public bool IsAiming;


        private Vector3 rendererPosition;

        public override void AutoGetComponents()
        {
            LineRenderer = GetComponent<LineRenderer>();
        }

        private void LateUpdate()
        {
            if (IsAiming)
            {
                LaserRaycast();
            }
        }

        /// <summary>
        /// Start and Stop switch IsAiming and the renderer together. Setting the public IsAiming
        /// directly leaves the renderer's enabled state as it was.
        /// </summary>
        private void StartLaserRaycast()
        {
            IsAiming = true;

            if (LineRenderer != null)
            {
                LineRenderer.enabled = true;
            }
        }

        private void StopLaserRaycast()
        {
            IsAiming = false;

            if (LineRenderer != null)
            {
                LineRenderer.enabled = false;
            }
        }

        private void LaserRaycast()
        {
            if (LineRenderer == null)
            {
                return;
            }

            rendererPosition = LineRenderer.transform.position;

            Vector3 direction;
            // Facing comes from the sign of lossyScale.x: positive faces right, and zero or
            // negative faces left.
            direction = (lossyScale.x > 0) ? Vector3.right : Vector3.left;

            RaycastHit2D hit2D = Physics2D.Raycast(rendererPosition, direction, Distance, TargetLayer);

            if (hit2D.collider == null)
            {
                LineRenderer.SetPosition(0, rendererPosition);
                // With no hit, the line ends at full length; for example, Distance 5 facing left
                // ends 5 units to the left.
                LineRenderer.SetPosition(1, rendererPosition + direction * Distance);
            }
            else
            {
                LineRenderer.SetPosition(0, rendererPosition);
                LineRenderer.SetPosition(1, hit2D.point);
            }
        }
    }
}
