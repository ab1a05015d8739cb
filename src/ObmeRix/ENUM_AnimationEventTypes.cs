namespace ObmeRix
{
    // 애니메이션 이벤트 타입 (CharacterAnimator.CallAnimationEvent)
    public enum AnimationEventTypes
    {
        /// <summary>
        /// Monster events share one numbering with the others: AttackReady is 5 and Suicide is 7.
        /// </summary>
        Run = 0,        // 달리기 (먼지)
        Dash,           // 돌진
        DashAttack,     // 돌진 공격
        DashFire,       // 돌진 사격
        Rising,         // 상승

        // @ 몬스터
        AttackReady,    // 공격 준비
        Attack,         // 공격
        Suicide,        // 자폭
    }
}
