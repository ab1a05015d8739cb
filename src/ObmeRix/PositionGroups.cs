namespace ObmeRix
{
    /// <summary>
    /// 위치 그룹의 묶음
    /// 
    /// 발사할 때(UsePickOnLaunch) 또는 연사 한 번마다(UsePickOnFire) 섞인 순서의 그룹을 하나씩 사용합니다.
    /// </summary>
    public class PositionGroups : XBehaviour
    {
        public PositionGroup[] Groups;

        public bool UsePickOnLaunch;    // 발사 시작 시 그룹 하나를 고름
        public bool UsePickOnFire;      // 연사 한 번마다 그룹을 고름

        /// <summary>
        /// Empty until ShuffleAll; until then GetPickedGroup uses plain array order.
        /// </summary>
        private Deck<int> _order = new Deck<int>();

        private int Length
        {
            get
            {
                if (Groups == null)
                {
                    return 0;
                }
                return Groups.Length;
            }
        }

        public override void AutoGetComponents()
        {
            CollectGroups();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Groups == null || Groups.Length == 0)
            {
                CollectGroups();
            }
        }

        private void CollectGroups()
        {
            // Unity's GetComponentsInChildren also includes this object and skips inactive
            // children.
            Groups = GetComponentsInChildren<PositionGroup>();
        }

        /// <summary>
        /// 그룹의 순서와 각 그룹의 위치를 모두 섞습니다.
        /// </summary>
        public void ShuffleAll()
        {
            _order = Deck<int>.CreateRandomDeck(Length);

            for (int i = 0; i < Length; i++)
            {
                if (Groups[i] != null)
                {
                    Groups[i].Shuffle();
                }
            }
        }

        /// <summary>
        /// 섞인 순서로 index 번째 그룹. 그룹 수를 넘으면 처음부터 다시 셉니다.
        /// </summary>
        public PositionGroup GetPickedGroup(int index)
        {
            if (Length == 0)
            {
                return null;
            }

            // With 3 groups, index 4 gives slot 1.
            int orderIndex = index % Length;
            // The shuffled order is used only while its size matches the group count; otherwise
            // array order.
            if (_order.Count == Length)
            {
                return Groups[_order.Get(orderIndex)];
            }
            return Groups[orderIndex];
        }
    }
}
