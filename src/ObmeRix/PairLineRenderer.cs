/*
 * Keeps a two-point LineRenderer stretched between two transforms, refreshing the positions in
 * LateUpdate so the line reflects movement made during Update in the same frame.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 두 지점(시작, 끝)을 잇는 선. 두 지점이 움직이면 선도 따라간다.
    /// </summary>
    public class PairLineRenderer : XBehaviour
    {
        public LineRenderer Line;
        public Transform StartPoint;
        public Transform EndPoint;

        public override void AutoGetComponents()
        {
            Line = GetComponent<LineRenderer>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Line == null)
            {
                Line = GetComponent<LineRenderer>();
            }
        }

        private void LateUpdate()
        {
            RefreshPoints();
        }

        public void SetPoints(Transform startPoint, Transform endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;

            RefreshPoints();
        }

        public void Despawn()
        {
            // Clearing both ends before despawning makes RefreshPoints do nothing until SetPoints
            // is called again.
            StartPoint = null;
            EndPoint = null;

            ResourcesManager.Despawn(gameObject);
        }

        private void RefreshPoints()
        {
            // Unity's null check is also true for destroyed transforms, so once an end is
            // destroyed the line keeps its last positions instead of throwing.
            if (Line == null || StartPoint == null || EndPoint == null)
            {
                return;
            }

            Line.positionCount = 2;
            Line.SetPosition(0, StartPoint.position);
            Line.SetPosition(1, EndPoint.position);
        }
    }
}
