namespace ObmeRix {

    /// <summary>
    /// 패시브 효과로 바뀌는 공격 (PassiveData.ChangedAttacks). ex) 일반 공격 - 대지가르기
    /// </summary>
    [System.Serializable]
    public class PassiveChangedAttack {
        public CharacterAttackTypes CharacterAttack;    // 바뀌는 공격 타입
        public string ChangedAnimation;                 // 바뀐 공격의 애니메이션 이름 (없으면 그대로)
        /// <summary>
        /// If the first entry is None, ChangeAttack does not swap the weapon's hitmarks at all.
        /// Later None entries are skipped.
        /// </summary>
        public HitmarkNames[] ChangedHitmarks;          // 바뀐 공격의 히트마크 (순서대로)
    }
}
