/*
 * Drives Time.timeScale from two sources: a nesting pause counter and at most one active slow
 * motion. Every change goes through RefreshTimeScale, where a pause wins over slow motion and slow
 * motion wins over normal speed. Slow motion settings come from the SlowMotions array, and a timer
 * started in DoSlowMotion ends the slow motion after its Duration.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    //
    // 게임 시간 관리. Time.timeScale 로 일시정지(대화 상자)와 슬로 모션(사망 연출)을 합니다.
    //
    public class XTimeManager : XBehaviour
    {
        [Serializable]
        public class SlowMotionInfo
        {
            public SlowDownTypes Type;
            public float TimeScale = 0.2f;      // 슬로 모션 중의 시간 배율
            public float Duration = 1.0f;       // 실제 시간(초)
        }

        /// <summary>
        /// Last initialized instance; OnRelease resets timeScale to 1 only when clearing itself, so
        /// time is not left stopped or slowed after this manager goes away.
        /// </summary>
        public static XTimeManager Instance;

        public SlowMotionInfo[] SlowMotions = new SlowMotionInfo[]
        {
            new SlowMotionInfo { Type = SlowDownTypes.PlayerDie, TimeScale = 0.2f, Duration = 1.5f },
            new SlowMotionInfo { Type = SlowDownTypes.BossDie, TimeScale = 0.2f, Duration = 2.0f },
        };

        /// <summary>
        /// Counts nested Pause calls, and Resume never takes it below zero; two Pause calls
        /// followed by one Resume leave time stopped.
        /// </summary>
        private int _pauseCount;
        private SlowMotionInfo _currentSlowMotion;
        private Coroutine _slowMotionCoroutine;

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            if (Instance == this)
            {
                Instance = null;
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// 게임 시간을 멈춥니다. Resume 과 짝을 이룹니다. (겹쳐 열린 대화 상자)
        /// </summary>
        public void Pause()
        {
            _pauseCount++;
            RefreshTimeScale();
        }

        public void Resume()
        {
            if (_pauseCount > 0)
            {
                _pauseCount--;
            }
            RefreshTimeScale();
        }

        /// <summary>
        /// 슬로 모션을 할 수 있는지: 멈춰 있지 않고, 설정이 있고, 진행 중인 슬로 모션이 없어야 합니다.
        /// </summary>
        public bool TrySlowMotion(SlowDownTypes type)
        {
            if (_pauseCount > 0)
            {
                return false;
            }

            if (_currentSlowMotion != null)
            {
                return false;
            }

            return Find(type) != null;
        }

        public void DoSlowMotion(SlowDownTypes type)
        {
            SlowMotionInfo info = Find(type);
            if (info == null)
            {
                return;
            }

            // DoSlowMotion does not repeat TrySlowMotion's checks: it replaces any running slow
            // motion, and while paused it records the slow motion but the time scale stays 0 until
            // the last Resume.
            StopXCoroutine(ref _slowMotionCoroutine);
            _currentSlowMotion = info;
            RefreshTimeScale();

            _slowMotionCoroutine = CoroutineNextRealTimer(info.Duration, EndSlowMotion);
            // If no timer coroutine was started, the slow motion ends at once instead of leaving
            // the time scale reduced.
            if (_slowMotionCoroutine == null)
            {
                EndSlowMotion();
            }
        }

        private void EndSlowMotion()
        {
            _slowMotionCoroutine = null;
            _currentSlowMotion = null;
            RefreshTimeScale();
        }

        private void RefreshTimeScale()
        {
            if (_pauseCount > 0)
            {
                Time.timeScale = 0f;
            }
            else if (_currentSlowMotion != null)
            {
                Time.timeScale = _currentSlowMotion.TimeScale;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }

        private SlowMotionInfo Find(SlowDownTypes type)
        {
            if (SlowMotions == null)
            {
                return null;
            }

            for (int i = 0; i < SlowMotions.Length; i++)
            {
                // Returns the first entry of this type; null entries are skipped and later
                // duplicates are ignored.
                if (SlowMotions[i] != null && SlowMotions[i].Type == type)
                {
                    return SlowMotions[i];
                }
            }
            return null;
        }
    }
}
