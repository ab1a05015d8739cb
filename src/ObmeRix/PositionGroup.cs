using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 위치 그룹
    /// 
    /// 자식 트랜스폼(Points)의 위치와 스케일(좌우 방향)을 모아둔 그룹입니다.
    /// 순서대로(GetCurrentPoint), 번호로(FindPositionAt, GetPoint), 섞은 덱에서 하나씩(PickPosition, PickPoint) 위치를 꺼냅니다.
    /// UseLocalPosition이면 위치는 그룹 기준의 로컬 위치이고, 사용하는 쪽에서 기준 위치를 더합니다.
    /// </summary>
    public class PositionGroup : XBehaviour
    {
        public Transform[] Points;

        public Directions Direction = Directions.None;  // 그룹의 방향 (발사체 방향 등)
        public bool UseShuffle;                         // 섞은 덱에서 위치를 꺼냄
        public bool UseLocalPosition;                   // 로컬 위치 사용
        public bool UseCircular;                        // 순서대로 돌아가며 위치를 꺼냄
        public bool UseReservedScale;                   // 위치의 스케일로 좌우 방향을 정함
        public bool UseIndexInCountAtTime;              // 동시에 생성되는 개수 안에서의 순서로 위치를 정함

        private Deck<int> _deck = new Deck<int>();
        /// <summary>
        /// -1 means no point taken yet; the first GetCurrentPoint advances it to 0.
        /// </summary>
        private int _currentIndex = -1;

        public int Length
        {
            get
            {
                if (Points == null)
                {
                    return 0;
                }
                return Points.Length;
            }
        }

        /// <summary>
        /// 덱에 남은 위치의 개수
        /// </summary>
        public int DeckCount
        {
            get { return _deck.Count; }
        }

        public override void AutoGetComponents()
        {
            // Always rebuilds Points from the children, replacing any assigned list; OnInit only
            // fills an empty one.
            CollectPoints();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Points == null || Points.Length == 0)
            {
                CollectPoints();
            }
        }

        private void CollectPoints()
        {
            // Only direct children, in hierarchy order; deeper descendants are not collected.
            Points = new Transform[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                Points[i] = transform.GetChild(i);
            }
        }

        /// <summary>
        /// 모든 위치의 순서를 섞은 덱을 새로 만듭니다.
        /// </summary>
        public void Shuffle()
        {
            _deck = Deck<int>.CreateRandomDeck(Length);
        }

        public void ResetCurrentIndex()
        {
            _currentIndex = -1;
        }

        private Vector3 GetPosition(int index)
        {
            // A destroyed or unassigned entry yields Vector3.zero instead of throwing.
            if (Points[index] == null)
            {
                return Vector3.zero;
            }

            if (UseLocalPosition)
            {
                return Points[index].localPosition;
            }
            return Points[index].position;
        }

        /// <summary>
        /// index 번째 위치. 없으면 Vector3.zero
        /// </summary>
        public Vector3 FindPositionAt(int index)
        {
            if (index < 0 || index >= Length)
            {
                return Vector3.zero;
            }
            return GetPosition(index);
        }

        /// <summary>
        /// index 번째 위치. 개수를 넘으면 처음부터 다시 셉니다.
        /// </summary>
        public Vector3 GetPoint(int index)
        {
            if (Length == 0)
            {
                return Vector3.zero;
            }
            // Negative indices wrap by absolute value: with Length 3, index -4 gives 4 % 3 = 1,
            // not 2.
            return GetPosition(Mathf.Abs(index) % Length);
        }

        /// <summary>
        /// 다음 순서의 위치. 마지막 다음에는 처음으로 돌아갑니다.
        /// </summary>
        public Vector3 GetCurrentPoint()
        {
            if (Length == 0)
            {
                return Vector3.zero;
            }

            // Cycles 0, 1, 2, 0, ... for Length 3.
            _currentIndex = (_currentIndex + 1) % Length;
            return GetPosition(_currentIndex);
        }

        /// <summary>
        /// index 번째 위치의 스케일
        /// </summary>
        public Vector3 GetScale(int index)
        {
            if (Length == 0)
            {
                return Vector3.one;
            }

            Transform point = Points[Mathf.Abs(index) % Length];
            if (point == null)
            {
                return Vector3.one;
            }
            return point.localScale;
        }

        /// <summary>
        /// 마지막으로 꺼낸 위치의 스케일
        /// </summary>
        public Vector3 GetCurrentScale()
        {
            // Before any point is taken (-1) this reads point 0.
            return GetScale(Mathf.Max(0, _currentIndex));
        }

        /// <summary>
        /// 덱에서 위치 하나를 꺼냅니다. 덱이 비었으면 다시 섞습니다.
        /// </summary>
        public Transform PickPoint()
        {
            if (Length == 0)
            {
                // With no points, the group's own transform is returned, so callers never get
                // null.
                return transform;
            }

            // The deck is rebuilt only once it is empty, so all points come out before the order
            // restarts.
            if (_deck.Count == 0)
            {
                Shuffle();
            }

            // Shares _currentIndex with GetCurrentPoint, so GetCurrentScale then gives this
            // point's scale and the next GetCurrentPoint continues after it.
            _currentIndex = _deck.Pick();
            return Points[_currentIndex];
        }

        public Vector3 PickPosition()
        {
            if (Length == 0)
            {
                // Zero is the group's own origin in local terms.
                return UseLocalPosition ? Vector3.zero : position;
            }

            PickPoint();
            return GetPosition(_currentIndex);
        }
    }
}
