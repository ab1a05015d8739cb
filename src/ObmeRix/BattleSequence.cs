/*
 * Fires a room's battle start and end events, each optionally delayed. On end it can also complete
 * a tutorial, add an achievement and move to another stage. XRoom calls the two public methods
 * through CallStartBattleCallback and CallEndBattleCallback, and subclasses can override them to
 * add steps after the end event.
 */
namespace ObmeRix {
    using UnityEngine;
    using EventType = SequenceEvent;

    public class BattleSequence : XBehaviour, ISequence {
        public float DelayTimeStartBattleCallback;
        public float DelayTimeEndBattleCallback;
        public bool UseCompleteTutorialOnEnd;
        public TutorialController TutorialController;
        public bool UseAddAchievementOnEnd;
        public AchievementController AchievementController;
        public bool UseMoveStageOnEnd;
        public CustomStageMover CustomStageMover;

        public EventType OnStartBattleCallback;
        public EventType OnEndBattleCallback;

        public override void AutoNaming() { }

        /// <summary>
        /// GetComponentInChildren also searches this object itself and returns the first match or
        /// null; the end steps skip any reference that is null.
        /// </summary>
        public override void AutoGetComponents() {
            TutorialController = GetComponentInChildren<TutorialController>();
            AchievementController = GetComponentInChildren<AchievementController>();
            CustomStageMover = GetComponentInChildren<CustomStageMover>();
        }

        /// <summary>
        /// A delay that counts as zero runs the event within the same call; otherwise it is
        /// scheduled after DelayTimeStartBattleCallback seconds.
        /// </summary>
        public virtual void CallStartSequenceCallback() {
            if (DelayTimeStartBattleCallback.IsZero()) {
                CallStartSequenceCallbackImmediately();
                return;
            }

            CoroutineNextTimer(DelayTimeStartBattleCallback, CallStartSequenceCallbackImmediately);
        }

        public virtual void CallEndSequenceCallback() {
            if (DelayTimeEndBattleCallback.IsZero()) {
                CallEndSequenceCallbackImmediately();
                return;
            }

            CoroutineNextTimer(DelayTimeEndBattleCallback, CallEndSequenceCallbackImmediately);
        }

        private void CallStartSequenceCallbackImmediately() {
            if (OnStartBattleCallback != null) {
                OnStartBattleCallback.Invoke();
            }
        }

        /// <summary>
        /// The end event fires first, then the tutorial, achievement and stage move steps. Each
        /// step runs only when its flag is set and its reference is present.
        /// </summary>
        private void CallEndSequenceCallbackImmediately() {
            if (OnEndBattleCallback != null) {
                OnEndBattleCallback.Invoke();
            }

            // 튜토리얼 등록
            if (UseCompleteTutorialOnEnd && TutorialController != null) {
                TutorialController.CompleteTutorial();
            }

            // 업적 추가
            if (UseAddAchievementOnEnd && AchievementController != null) {
                AchievementController.AddAchievement();
            }

            // 다음 스테이지 이동
            if (UseMoveStageOnEnd && CustomStageMover != null) {
                CustomStageMover.MoveStage();
            }
        }
    }
}
