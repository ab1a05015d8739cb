namespace ObmeRix {

    /// <summary>
    /// 패시브 독립체의 기본 클래스. 패시브 이름(TID의 원본)을 가진다.
    /// </summary>
    public class PassiveBehaviour : XBehaviour {

        /// <summary>
        /// 패시브 이름
        /// </summary>
        public PassiveNames Name;
    }
}
