namespace ObmeRix
{
    //
    // SID를 가지는 게임 오브젝트(바이탈, 맵 오브젝트, 스테이지 구역)의 기본 클래스입니다.
    //
    public class Entity : XBehaviour
    {
        private SID _sid;
        private bool _isGenerated;

        /// <summary>
        /// Holds a default SID until Generate is called.
        /// </summary>
        public SID SID
        {
            get { return _sid; }
        }

        /// <summary>
        /// 현재 계층 위치로 SID를 만듭니다.
        /// </summary>
        protected void Generate()
        {
            // A SID made earlier is released first so calling Generate again does not leak the old
            // one.
            if (_isGenerated)
            {
                SID.Release(_sid);
            }

            _sid = SID.Generate(this);
            _isGenerated = true;
        }

        protected override void OnInit()
        {
            // 복제된 오브젝트는 원본의 SID를 가져오지 않습니다.
            _sid = default(SID);
            // Clones copy fields, so the flag is cleared as well; otherwise releasing a clone
            // would release the source's SID.
            _isGenerated = false;

            base.OnInit();
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // Releases only a SID this instance made, and clears the flag so a second release does
            // nothing.
            if (_isGenerated)
            {
                SID.Release(_sid);
                _isGenerated = false;
            }
        }
    }
}
