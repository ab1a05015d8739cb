/*
 * Shows and records play time per stage. When a battle stage starts, it stores Time.time and then
 * does one of two things. It either runs a once-per-second display of the saved game total plus
 * this stage's time, or, when the stage asks for an automatic scene change, sends the next-stage
 * command at once or after the configured wait. When the stage ends, it stops the display and adds
 * this stage's duration to the game total. On the last stage it also records a clear time by
 * weapon and difficulty. Non-battle stages just show the saved total in gray.
 */
using System.Collections;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class StageTimer : XBehaviour
    {
        // 변수들.
        public UCBaseText Text;

        float _stageStartTime = 0;
        StageAsset _stageAsset;
        Coroutine _timerCoroutine = null;

        /// <summary>
        /// 컴포넌트 자동 설정.
        /// </summary>
        public override void AutoGetComponents()
        {
            Text = GetComponentInChildren<UCBaseText>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.STAGE_ENDED, OnStageEnded);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.STAGE_ENDED, OnStageEnded);
        }

        void OnStageStarted()
        {
            LoadStageAsset();

            if (_stageAsset.CheckIngameBattleStage())
            {
                // Both branches store the start time, so stage end can still add this stage's
                // duration when the scene advances automatically.
                if (TryAutomaticallyMoveNextScene())
                {
                    SetStageStartTime();
                    StartTimerToNextScene();
                }
                else
                {
                    SetStageStartTime();
                    StartStageTimer();
                }
            }
            else
            {
                // Outside battle stages the display stays frozen at the saved total, drawn in
                // gray.
                SetTimerText(GameApp.data.statistics.GetGameElaspedTime());
                SetTimerTextColor(Color.gray);
            }
        }

        void OnStageEnded()
        {
            // Only battle stages add time, matching OnStageStarted, which sets _stageStartTime
            // only for them.
            if (_stageAsset.CheckIngameBattleStage())
            {
                StopStageTimer();
                RegisterGameElapsedTimeInGameData();
            }

            // 최종 보스 스테이지에서의 클리어 타임 측정.
            if (TryRegisterClearTime())
            {
                RegisterClearTime();
            }
        }

        /// <summary>
        /// 시작 시간을 설정합니다.
        /// </summary>
        void SetStageStartTime()
        {
            _stageStartTime = Time.time;
        }

        /// <summary>
        /// 인게임 중 경과 시간을 저장합니다.
        /// </summary>
        void RegisterGameElapsedTimeInGameData()
        {
            // Example: a start at 100.0 s and an end at 145.5 s add 45.5 s to the saved game time;
            // Time.time is scaled, so time-scale changes affect it.
            float elapsedTime = Time.time - _stageStartTime;
            GameApp.data.statistics.AddGameElapsedTime(elapsedTime);
        }

        // 최종 보스 스테이지에서의 클리어 타임 측정.
        bool TryRegisterClearTime()
        {
            // Only tests the current stage; the recording itself is done by RegisterClearTime.
            return (GameApp.data.stage.CurrentStageTID == GameDefine.DEFAULT_LAST_STAGE);
        }

        /// <summary>
        /// 클리어 시간을 저장합니다.
        /// </summary>
        void RegisterClearTime()
        {
            int weaponTID = GameApp.data.weapon.CurrentWeaponTID;
            int difficulty = GameApp.data.stage.GetDifficulty();
            // The clear time is filed under the current weapon, the difficulty and the last-stage
            // TID.
            GameApp.data.statistics.RegisterClearTime(weaponTID, difficulty, GameDefine.DEFAULT_LAST_STAGE);
        }

        /// <summary>
        /// 스테이지 에셋 로드
        /// </summary>
        void LoadStageAsset()
        {
            _stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
            if (_stageAsset == null || _stageAsset.TID == 0)
            {
                Log.Error("스테이지 에셋을 불러오지 못했습니다. {0}", GameApp.data.stage.CurrentStageName.ToLogString());
            }
        }

        /// <summary>
        /// 스테이지를 자동으로 넘기는지 확인.
        /// </summary>
        /// <returns></returns>
        bool TryAutomaticallyMoveNextScene()
        {
            if (_stageAsset != null && _stageAsset.Data.UseAutoNextSceneTimer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 씬 전환 타이머를 시작합니다.
        /// </summary>
        public void StartTimerToNextScene()
        {
            // 필요한 시간이 없는 경우.
            if (_stageAsset.Data.AutoNextSceneWaitTime.IsZero())
            {
                // A zero wait sends the command straight from within OnStageStarted.
                MoveNextScene();
            }
            // 딜레이 시간이 있는 경우.
            else
            {
                CoroutineNextTimer(_stageAsset.Data.AutoNextSceneWaitTime, MoveNextScene);
            }
        }

        /// <summary>
        /// 다음 스테이지
        /// </summary>
        void MoveNextScene()
        {
            // Only sends the command event; moving to the next stage is left to its listeners.
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }

        /// <summary>
        /// 타이머 시작.
        /// </summary>
        void StartStageTimer()
        {
            if (_timerCoroutine == null)
            {
                // The null check keeps a second display coroutine from starting while one still
                // holds the handle.
                _timerCoroutine = StartXCoroutine(ProceeTimer());
            }
        }

        /// <summary>
        /// 타이머 정지.
        /// </summary>
        void StopStageTimer()
        {
            StopXCoroutine(ref _timerCoroutine);
            SetTimerTextColor(Color.gray);
        }

        /// <summary>
        /// 타이머 처리 코루틴.
        /// </summary>
        IEnumerator ProceeTimer()
        {
            // The saved total is read once when the coroutine starts, and this stage's seconds are
            // added on each pass, so 300 s saved plus 12.4 s shows 312.4 s.
            float elapsedTimeInGame = GameApp.data.statistics.GetGameElaspedTime();
            var waitTime = new WaitForSeconds(1);
            SetTimerTextColor(Color.white);

            // _stageStartTime is set from Time.time before this starts and nothing in this class
            // zeroes it, so the loop normally runs until StopStageTimer stops the coroutine.
            while (!_stageStartTime.IsZero())
            {
                float elapsedTime = Time.time - _stageStartTime;
                SetTimerText(elapsedTimeInGame + elapsedTime);
                // Refreshes once per scaled second.
                yield return waitTime;
            }

            _timerCoroutine = null;
        }

        /// <summary>
        /// 타이머(인게임 내)를 텍스트에 출력.
        /// </summary>
        void SetTimerText(float time)
        {
            if (Text != null)
            {
                Text.SetText(time.ToTimerString());
            }
        }

        /// <summary>
        /// 텍스트 색상.
        /// </summary>
        void SetTimerTextColor(Color color)
        {
            if (Text != null)
            {
                Text.SetColor(color);
            }
        }
    }
}
