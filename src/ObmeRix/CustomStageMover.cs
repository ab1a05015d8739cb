/*
 * Moves to another stage after a delay, choosing the destination by whether a given tutorial is
 * completed. The wait is DelayTimeForMoveStage plus one of two extra times, picked by that
 * tutorial check. When the move fires, the check is made again to choose, for each branch, between
 * the next stage and a fixed stage. If the current stage is the default last stage, in-game data
 * is removed before the move command goes out. The String fields are text copies of the enums,
 * filled by AutoSetting.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CustomStageMover : XBehaviour
    {
        public bool UseMoveOnStart;
        public float DelayTimeForMoveStage;
        public float AdditionalDelayTimeWithoutTutorial;
        public float AdditionalDelayTimeWithTutorial;

        // 조건 : 튜토리얼을 완료했는지 확인합니다.
        public TutorialNames ConditionTutorial;

        // 조건충족 실패시 : 튜토리얼을 완료하지 않았다면 이 스테이지로 이동합니다.
        public bool UseNextStageWithNotTutorial;
        public StageNames StageNameWithNotTutorial;

        // 조건충족 성공시 : 튜토리얼을 완료했다면 이 스테이지로 이동합니다.
        public bool UseNextStageWithTutorial;
        public StageNames StageNameWithTutorial;

        public StageNames[] StageNameWithTutorialForDev;

        public string ConditionTutorialString;
        public string StageNameWithNotTutorialString;
        public string StageNameWithTutorialString;
        public string[] StageNameWithTutorialForDevString;

        //---------------------------------------------------------------------~

        public override void AutoSetting()
        {
            ConditionTutorialString = ConditionTutorial.ToString();
            StageNameWithNotTutorialString = StageNameWithNotTutorial.ToString();
            StageNameWithTutorialString = StageNameWithTutorial.ToString();
            StageNameWithTutorialForDevString = StringEx.GetStringArray(StageNameWithTutorialForDev);
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (UseMoveOnStart)
            {
                MoveStage();
            }
        }

        public void MoveStage()
        {
            // Example: a base of 1, a with-tutorial extra of 0.5 and a completed tutorial give a
            // 1.5 second wait. A base of 0 with a zero extra moves within the same call.
            float delayTime = DelayTimeForMoveStage;
            if (GameApp.data.tutorial.CheckCompleted(ConditionTutorial))
            {
                // 튜토리얼을 선행한 경우 이동 전 대기시간 조정
                delayTime += AdditionalDelayTimeWithTutorial;
            }
            else
            {
                delayTime += AdditionalDelayTimeWithoutTutorial;
            }

            if (delayTime.IsZero())
            {
                MoveStageImmediately();
                return;
            }

            CoroutineNextTimer(delayTime, MoveStageImmediately);
        }

        private void MoveStageImmediately()
        {
            // 게임 클리어 확인
            if (TryGameClear())
            {
                GameClear();
            }

            // 스테이지간 이동 : 튜토리얼 진행여부(조건)에 따라서 이동할 스테이지가 달라집니다.
            if (GameApp.data.tutorial.CheckCompleted(ConditionTutorial))
            {
                if (UseNextStageWithTutorial)
                {
                    // The next-stage command carries no stage value. The fixed stage is sent only
                    // when this branch's flag is off.
                    GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
                }
                else
                {
                    GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, BitConvert.Enum32ToInt(StageNameWithTutorial));
                }
            }
            else
            {
                if (UseNextStageWithNotTutorial)
                {
                    GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
                }
                else
                {
                    GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, BitConvert.Enum32ToInt(StageNameWithNotTutorial));
                }
            }
        }

        private bool TryGameClear()
        {
            // Only an exact match with GameDefine.DEFAULT_LAST_STAGE returns true, and the stage
            // move follows either way.
            if (GameApp.data.stage.CurrentStageTID == GameDefine.DEFAULT_LAST_STAGE)
            {
                // 게임 클리어 할 경우 게임 초기화
                return true;
            }

            return false;
        }

        private void GameClear()
        {
            GameApp.data.RemoveIngameData();
        }
    }
}
