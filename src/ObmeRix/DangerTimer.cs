/*
 * Drives the danger-level gauge. While an annihilate battle is running, a fixed-step coroutine
 * adds up battle time, and each time the total passes the current threshold it raises the danger
 * level by one and loads the next level's threshold. Stage start restores the elapsed time saved
 * in stage data and redraws the gauge. Battle start launches the timer, and battle end stops it
 * and writes the elapsed time back. A level change coming from elsewhere reloads the threshold and
 * may restart the timer. Drawing goes to the HUD, mostly through helpers that skip a null HUD.
 */
using System.Collections;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class DangerTimer : XBehaviour
    {
        // 변수들.
        public HUDDangerLevel HUD;

        /// <summary>
        /// Holds the level data for the current RiskLevel; SetupTimeToNextLevel reads it, so
        /// LoadDangerLevelData must run first.
        /// </summary>
        RiskLevelData _data;                        // 데이터.                                            
        /// <summary>
        /// Seconds gathered toward the next level; LevelUp sets it back to zero, and it is saved to
        /// stage data when the battle ends.
        /// </summary>
        float _battleElapsedTime = 0;                 // 전투 진행 시간.
        int _countDown = 0;                         // 카운트 다운.
        /// <summary>
        /// Threshold in seconds for the current level, after the charge-speed reduction.
        /// </summary>
        float _timeToNextLevel = 0;                  // 다음 레벨까지 걸리는 시간.
        /// <summary>
        /// Elapsed time divided by the threshold, as last sent to the HUD.
        /// </summary>
        float _progressBarRatio = 0;                 // 기준시간 대비, 경과한 시간 비율.
        Coroutine _coroutineTimer = null;
        StageAsset _stageAsset;

        /// <summary>
        /// 컴포넌트 자동 설정.
        /// </summary>
        public override void AutoGetComponents()
        {
            HUD = GetComponentInChildren<HUDDangerLevel>();
        }

        /// <summary>
        /// 전역 이벤트 등록.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.BATTLE_STARTED, OnBattleStarted);
            GlobalEvent.Register(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_UP, OnDangerLevelChanged);
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnDangerLevelChanged);
        }

        /// <summary>
        /// 전역 이벤트 등록 해제.
        /// </summary>
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.BATTLE_STARTED, OnBattleStarted);
            GlobalEvent.Unregister(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_UP, OnDangerLevelChanged);
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_DOWN, OnDangerLevelChanged);
        }

        /// <summary>
        /// 스테이지 시작 시에 호출됩니다.
        /// </summary>
        void OnStageStarted()
        {
            // 스테이지 에셋을 불러옵니다.
            LoadStageAsset();

            // SetDiableFill is set to true whenever no timer is running; only ProcessTimer sets it
            // to false.
            SetDiableFill(true);

            // In-game stages pick up the elapsed time saved at the last battle end, so earlier
            // progress toward the next level is kept.
            if (_stageAsset.CheckIngameStage())
            {
                _battleElapsedTime = GameApp.data.stage.ElapsedTime;
                // 데이터 불러오기.
                LoadDangerLevelData();

                // 다음레벨로 올라가는 시간을 설정하기.
                SetupTimeToNextLevel();

                // 게이지 채우기.
                RefreshDangerLevelFillAmount();
            }
            else
            {
                // Other stages show an empty gauge and do not touch the elapsed time.
                ResetDangerLevelFillAmount();
            }
        }

        /// <summary>
        /// 전투 시작 시에 호출됩니다.
        /// </summary>
        void OnBattleStarted()
        {
            // 조건을 체크하여, 타이머를 구동합니다.
            if (CheckStartTimer())
            {
                StartTimer();
            }
        }

        /// <summary>
        /// 전투 종료 시 호출됩니다.
        /// </summary>
        void OnBattleEnded()
        {
            // The timer is stopped before saving, so the stored value is final and the coroutine
            // cannot add to it afterwards.
            StopTimer();
            RegisterElapsedTime();
        }

        /// <summary>
        /// 위험도가 변경시에 호출됩니다.
        /// </summary>
        void OnDangerLevelChanged()
        {
            // The running timer is stopped first so that a restarted coroutine does not run beside
            // the old one.
            StopTimer();

            LoadDangerLevelData();
            SetupTimeToNextLevel();

            if (CheckStartTimer())
            {
                // Unlike battle start, a restart here respects the stage's StopRiskLevelTimer
                // flag.
                StartTimerByStageType();
            }

            RefreshDangerLevelFillAmount();
        }

        /// <summary>
        /// 경과 시간 저장하기.
        /// </summary>
        void RegisterElapsedTime()
        {
            GameApp.data.stage.ElapsedTime = _battleElapsedTime;
        }

        /// <summary>
        /// 스테이지 에셋을 불러옵니다.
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
        /// 다음레벨로 올라가는 시간을 설정합니다.
        /// </summary>
        void SetupTimeToNextLevel()
        {
            _timeToNextLevel = _data.TimeToNextLevel;

            float chargeSpeed = StatEx.FindPlayerValue(StatNames.RiskLevelChargeSpeed);

            if (chargeSpeed > 0)
            {
                // Example: a base of 60 s with a charge speed of 0.25 gives 60 × 0.75 = 45 s. A
                // speed of zero or less keeps the base. A speed of 1 or more gives a threshold of
                // zero or below, which the first tick then exceeds.
                _timeToNextLevel *= (1f - chargeSpeed);
            }
        }

        /// <summary>
        /// 타이머 등작 체크하기.
        /// </summary>
        /// <returns></returns>
        bool CheckStartTimer()
        {
            // 현재 스테이지가 전투 스테이지가 아니면, 리턴합니다.
            if (!_stageAsset.CheckIngameBattleStage())
            {
                return false;
            }

            // 현재 전투 중이 아니면, 리턴합니다.
            if (!GameApp.data.progress.IsBattleStart)
            {
                return false;
            }

            // 전투 스테이지 타입이 섬멸이 아니면, 리턴합니다.
            if (_stageAsset != null && _stageAsset.Data.BattleType != BattleTypes.Annihilate)
            {
                return false;
            }

            // 위험도가 맥스면, 리턴합니다.
            if (GameApp.data.stage.CheckDangerLevelMax())
            {
                return false;
            }

            // Starting needs all four: a battle stage, a battle in progress, the annihilate battle
            // type, and a level below max.
            return true;
        }

        /// <summary>
        /// 스테이지의 설정에 따라 타이머를 구동합니다.
        /// </summary>
        public void StartTimerByStageType()
        {
            if (_stageAsset == null)
            {
                return;
            }

            // StopRiskLevelTimer holds the gauge at the current level; the caller still refreshes
            // the fill.
            if (!_stageAsset.Data.StopRiskLevelTimer)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// 경그림 데이터 얻어오기
        /// </summary>
        void LoadDangerLevelData()
        {
            // Must run after every RiskLevel change and before SetupTimeToNextLevel.
            _data = JsonDataManager.FindDangerLevelDataClone(GameApp.data.stage.RiskLevel);
        }

        /// <summary>
        /// 타이머 측정 시작.
        /// </summary>
        void StartTimer()
        {
            if (!GameApp.data.stage.CheckDangerLevelMax())
            {
                // At max level no coroutine is started and _coroutineTimer is left as it was.
                _coroutineTimer = StartXCoroutine(ProcessTimer());
            }
        }

        /// <summary>
        /// 타이머 측정 종료.
        /// </summary>
        public void StopTimer()
        {
            // HUD fill state is reset only when a timer was running; otherwise the call does
            // nothing.
            if (_coroutineTimer != null)
            {
                StopXCoroutine(ref _coroutineTimer);
                DisableFrontFill();
                SetDiableFill(true);
            }
        }

        /// <summary>
        /// 경보도 게이지 측정 코루틴 함수.
        /// </summary>
        IEnumerator ProcessTimer()
        {
            // Fixed-step waits match the Time.fixedDeltaTime added below, so each pass adds
            // exactly one physics step.
            var wait = new WaitForFixedUpdate();
            float waitTime = 0;
            float waitTimeOfSwitchFront = 0.2f;

            SetDiableFill(false);

            // The loop ends by itself once the level reaches max, then clears the countdown and
            // hides the fill.
            while (!GameApp.data.stage.CheckDangerLevelMax())
            {
                yield return wait;

                // While character input is locked, time does not accrue and the gauge does not
                // update.
                if (!GameOption.IsLockCharacterInput)
                {
                    _battleElapsedTime += Time.fixedDeltaTime;

                    if (_battleElapsedTime > _timeToNextLevel)
                    {
                        // LevelUp zeroes the elapsed time and loads the new threshold in the same
                        // tick, so the countdown and fill below already use the new level.
                        LevelUp();
                    }

                    // 게이지 채우기
                    if (_timeToNextLevel - _battleElapsedTime < 10f)
                    {
                        // Shown only in the last 10 seconds and rounded up: 3.2 s left shows 4,
                        // and 0.1 s shows 1.
                        _countDown = Mathf.CeilToInt(_timeToNextLevel - _battleElapsedTime);
                        HUD.SetWarningCountdown(_countDown);
                    }
                    else
                    {
                        ResetWarningCountdown();
                    }

                    RefreshDangerLevelFillAmount();

                    // 프론트 필을 전환한다.
                    if (waitTime > waitTimeOfSwitchFront)
                    {
                        // waitTime grows by fixedDeltaTime on each unlocked tick, and the switch
                        // fires on the first tick after it passes 0.2. At 0.02 s per step that is
                        // about every 12 ticks, after which the count restarts from zero.
                        SwitchFrontFill();
                        waitTime = 0;
                    }
                    else
                    {
                        waitTime += Time.fixedDeltaTime;
                    }
                }
            }

            ResetWarningCountdown();
            DisableFrontFill();
            SetDiableFill(true);

            // Clearing the handle lets StopTimer see that no timer is running.
            _coroutineTimer = null;
        }

        /// <summary>
        /// 레벨업.
        /// </summary>
        void LevelUp()
        {
            // 실행 시간 초기화.
            _battleElapsedTime = 0;

            // 레벨을 증가시킵니다.
            GameApp.data.stage.DangerLevelUp(1);

            // 데이터 갱신합니다.
            LoadDangerLevelData();
            // The threshold is recomputed from the new level's data together with the current
            // charge-speed stat.
            SetupTimeToNextLevel();
        }

        /// <summary>
        /// 게이지를 채웁니다.
        /// </summary>
        void RefreshDangerLevelFillAmount()
        {
            // Only the 0/0 case is guarded, because it would give NaN. Example: 15 s of a 45 s
            // threshold gives a ratio of 0.333.
            if (_battleElapsedTime.IsZero() && _timeToNextLevel.IsZero())
            {
                _progressBarRatio = 0;
            }
            else
            {
                _progressBarRatio = _battleElapsedTime / _timeToNextLevel;
            }

            if (HUD != null)
            {
                // The ratio is not clamped here.
                HUD.SetEliteAppearRate(_progressBarRatio);
            }
        }

        /// <summary>
        /// 게이지 채우기를 초기화한다.
        /// </summary>
        void ResetDangerLevelFillAmount()
        {
            if (HUD != null)
            {
                HUD.SetEliteAppearRate(0);
            }
        }

        /// <summary>
        /// 프론트 필 전환.
        /// </summary>
        void SwitchFrontFill()
        {
            if (HUD != null)
            {
                HUD.SwitchFrontFill();
            }
        }

        /// <summary>
        /// 프론트 필 비활성화.
        /// </summary>
        void DisableFrontFill()
        {
            if (HUD != null)
            {
                HUD.DisableFrontFill();
            }
        }

        /// <summary>
        /// 비활성화.
        /// </summary>
        void SetDiableFill(bool value)
        {
            if (HUD != null)
            {
                HUD.SetDiableFill(value);
            }
        }

        /// <summary>
        /// 경고 카운트다운 리셋.
        /// </summary>
        void ResetWarningCountdown()
        {
            if (HUD != null)
            {
                HUD.ResetWarningCountdown();
            }
        }
    }
}
