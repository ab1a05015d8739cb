/*
 * Battle sequence that runs the normal end steps, then schedules a stage change depending on
 * whether the SelfDestructRatmotan tutorial has been completed.
 */
namespace ObmeRix {
    using UnityEngine;

    public class RatmotanSequence : BattleSequence {

        public override void CallEndSequenceCallback() {
            base.CallEndSequenceCallback();

            // 라트모탄이 조각나는 튜토리얼을 본 적이 있다면,
            if (GameApp.data.tutorial.CheckCompleted(TutorialNames.SelfDestructRatmotan)) {
                // 다음 스테이지로 이동한다.
                CoroutineNextTimer(7.0f, MoveNextStage);
            } else {
                // If that tutorial is not yet completed, the custom stage Stage_01_Boss_Cinematic
                // is requested after 2 seconds instead of the next stage after 7.
                CoroutineNextTimer(2.0f, MoveCustomStage);
            }
        }

        private void MoveNextStage() {
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }

        private void MoveCustomStage() {
            int stageNum = BitConvert.Enum32ToInt(StageNames.Stage_01_Boss_Cinematic); // 보스 지역 시네마틱
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, stageNum);
        }
    }
}
