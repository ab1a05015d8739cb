namespace ObmeRix
{
    public class TutorialController : XTutorialBehaviour
    {
        // 변수들.
        public bool UseAutoCompleteOnStart;
        public float DelayTimeOnStart;
        public bool UseAutoResetOnStart;
        public bool UseAutoClearOnStart;
        public CurrencyNames RewardCurrencyOnComplete;
        public int CurrencyAmount;

        public override void AutoNaming()
        {
            // 이름을 만들지 않습니다.
        }

        protected override void OnStart()
        {
            base.OnStart();

            // 자동 완료 사용 시.
            if (UseAutoCompleteOnStart)
            {
                // 딜레이 일 때.
                if (DelayTimeOnStart > 0)
                {
                    CoroutineNextTimer(DelayTimeOnStart, CompleteTutorial);
                }
                // 딜레이 없을 때.
                else
                {
                    CompleteTutorial();
                }
            }

            // 자동 리셋 사용 시.
            if (UseAutoResetOnStart)
            {
                ResetTutorial();
            }

            // 자동 클리어 사용 시.
            if (UseAutoClearOnStart)
            {
                ClearTutorial();
            }
        }

        /// <summary>
        /// 튜토리얼을 완료.
        /// </summary>
        public void CompleteTutorial()
        {
            // The reward is granted on every call, with no check for an earlier completion.
            GameApp.data.tutorial.Add(TutorialName);
            OnCompleteTutorial();
        }

        /// <summary>
        /// 완료되었을 때.
        /// </summary>
        protected void OnCompleteTutorial()
        {
            // Nothing is granted for None or for an amount of 0 or less.
            if (RewardCurrencyOnComplete != CurrencyNames.None &&
                CurrencyAmount > 0)
            {
                GameApp.data.currency.Add(RewardCurrencyOnComplete, CurrencyAmount);
            }
        }

        /// <summary>
        /// 튜토리얼 리셋.
        /// </summary>
        public void ResetTutorial()
        {
            GameApp.data.tutorial.Remove(TutorialName);
        }

        /// <summary>
        /// 튜토리얼 초기화.
        /// </summary>
        public void ClearTutorial()
        {
            // Clears every tutorial's record, not only TutorialName.
            GameApp.data.tutorial.Clear();
        }
    }
}
