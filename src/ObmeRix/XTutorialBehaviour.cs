namespace ObmeRix
{
    /// <summary>
    /// 튜토리얼 하나(TutorialName)에 연결된 컴포넌트의 기본 클래스
    /// - 하위 클래스는 OnStart 에서 튜토리얼 완료 여부를 확인한 뒤에 전역 이벤트 등록 여부를 정하므로
    ///   (TutorialSequence: OnStart 마지막에 base.OnStart 호출)
    ///   시작할 때 전역 이벤트를 다시 등록한다.
    /// </summary>
    public class XTutorialBehaviour : XBehaviour
    {
        public TutorialNames TutorialName;

        protected override void OnStart()
        {
            base.OnStart();

            // Unregister first so a subclass that already registered does not end up registered
            // twice.
            UnregisterGlobalEvent();
            RegisterGlobalEvent();
        }
    }
}
