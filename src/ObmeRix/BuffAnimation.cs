namespace ObmeRix {

    /// <summary>
    /// 버프 상태(BuffState) 발동중에 재생할 애니메이션과 애니메이터 파라메터
    /// </summary>
    [System.Serializable]
    public class BuffAnimation {
        public string AnimationName;                // 1회 재생할 애니메이션 (플레이어는 상태 이름, 그 외는 트리거 이름)
        public string ParameterName;                // 보조 파라메터 이름
        public float ParameterValue;                // 발동중의 파라메터 값
        public float ParameterDefaultValue;         // 해제될 때 되돌릴 파라메터 값
        /// <summary>
        /// The default of 1 means entries that never set Speed leave the animator speed unchanged.
        /// </summary>
        public float Speed = 1.0f;                  // 발동중의 애니메이터 속도 (1이면 변경 안함)
    }
}
