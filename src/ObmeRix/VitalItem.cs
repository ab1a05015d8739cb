/*
 * Base for a character's vital value such as health. It holds the current and max values, handles
 * their resets and resizes, and drives an optional spawned progress bar anchored at the owner or
 * at this object. Subclasses override the virtual hooks for damage and death. SaveOrLoad reloads
 * the saved current health and then rebuilds the bar, whose reference clears itself through a
 * callback registered on each refresh.
 */
using ParadoxNotion;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    [System.Serializable]
    public class VitalDamageEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class VitalDieEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class VitalSuicideEvent : UnityEvent
    {
    }

    public class VitalItem : XBehaviour
    {
        public Character Owner;    // Vital을 소유하는 게임 객체입니다.

        [SerializeField]
        protected int currentValue;

        [SerializeField]
        protected int maxValue;

        public bool UseSpawnedProgressBar;
        public bool UseSpawnedProgressBarAtStart;
        public Vector2 ProgressBarOffset;
        /// <summary>
        /// Spawned or assigned bar; it is null when none exists, and every bar method checks for
        /// that.
        /// </summary>
        protected UIProgressBar _progressBar;

        #region Virtual Property

        public virtual int Current
        {
            get { return currentValue; }
            protected set { currentValue = value; }
        }

        public virtual int Max
        {
            get { return maxValue; }
            protected set { maxValue = value; }
        }

        /// <summary>
        /// Zero when either value is not positive, so an empty or unconfigured vital reads as 0
        /// instead of dividing by zero.
        /// </summary>
        public virtual float Rate
        {
            get
            {
                if (Current > 0 && Max > 0)
                {
                    return (float) Current / (float) Max;
                }
                return 0f;
            }
        }

        #endregion

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        /// <summary>
        /// Fills Owner from the parents when neither AutoGetComponents nor the inspector set it.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        /// <summary>
        /// 데이터 입출력을 겸하는 메서드
        /// </summary>
        public virtual void SaveOrLoad()
        {
            // Animations are stopped before the saved value lands; then the bar is spawned if
            // enabled and redrawn from the new values.
            ResetProgressBar();

            SetCurrentValue(GameApp.data.vital.CurrentHealth);

            if (TrySpawnProgressBar())
            {
                SpawnProgressBar();
            }

            RefreshProgressBar();
        }

        /// <summary>
        /// False once the current value is 0 or below.
        /// </summary>
        public virtual bool TryDamage()
        {
            return (currentValue > 0);
        }

        /// <summary>
        /// 데미지를 받을 경우 호출됨
        /// </summary>
        public virtual void Damaged(ref XDamage damageInfo)
        {
        }

        public virtual void OnDamage(XDamage damageInfo)
        {
        }

        /// <summary>
        /// Dying removes the bar only if the bar allows despawning.
        /// </summary>
        public virtual void OnDie()
        {
            DespawnProgressBar();
        }

        /// <summary>
        /// 현재값이 0이거나 resetCurrent가 참이면 현재값을 최대치로 설정합니다.
        /// </summary>
        public virtual void ResetValue(bool resetCurrent = false)
        {
            if (Current == 0)
            {
                Current = Max;
            }
            else
            {
                if (resetCurrent)
                {
                    Current = Max;
                }
            }
        }

        /// <summary>
        /// Ignored while Max is 0, so a value loaded before the maximum is configured has no
        /// effect. No clamping to Max is done here.
        /// </summary>
        public virtual void SetCurrentValue(int newCurrent)
        {
            if (Max != 0 && Current != newCurrent)
            {
                Current = newCurrent;
            }
        }

        public void ResetCurrentValue()
        {
            Current = Max;
        }

        /// <summary>
        /// Shrinking the maximum pulls Current down with it; growing it leaves Current where it
        /// was.
        /// </summary>
        public virtual void SetMaxValue(int newMaxValue)
        {
            Max = newMaxValue;

            if (Current > Max)
            {
                Current = Max;
            }
        }

        /// <summary>
        /// Growth is added to Current as well, while shrinkage only clamps it. For example, max 100
        /// with current 60 raised to 120 gives 80, and lowered to 50 gives 50. Current is computed
        /// before Max is assigned because the calculation uses the old Max.
        /// </summary>
        public virtual void SetMaxAndCurrentValue(int newMax)
        {
            if (Max < newMax)
            {
                Current = Mathf.Min(Current + (newMax - Max), newMax);
            }
            else
            {
                Current = Mathf.Min(Current, newMax);
            }

            Max = newMax;
        }

        public bool CheckCurrentValueIsMax()
        {
            return (currentValue == Max);
        }

        #region Progress Bar

        public virtual bool TrySpawnProgressBar()
        {
            if (UseSpawnedProgressBar == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Spawns at most one bar, anchored at the owner's HUD point when there is an owner, else
        /// at this transform.
        /// </summary>
        public virtual void SpawnProgressBar()
        {
            if (_progressBar == null)
            {
                if (Owner != null)
                {
                    _progressBar = ResourcesManager.SpawnHealthBar(Owner.HUDPoint, ProgressBarOffset);
                }
                else
                {
                    _progressBar = ResourcesManager.SpawnHealthBar(this.transform, ProgressBarOffset);
                }
            }
        }

        /// <summary>
        /// Leaves the bar in place when it refuses to despawn; otherwise despawns it and clears the
        /// reference so a new one can be spawned.
        /// </summary>
        public virtual void DespawnProgressBar(bool isForce = false)
        {
            if (_progressBar == null)
            {
                return;
            }

            if (_progressBar.TryDespawn() == false)
            {
                return;
            }

            _progressBar.Despawn();
            _progressBar = null;
        }

        public void SetProgressBar(UIProgressBar newProgressBar)
        {
            _progressBar = newProgressBar;
        }

        /// <summary>
        /// Redraws the fill, max and value text, and registers ReleaseProgressBar so the reference
        /// is dropped if something else despawns the bar.
        /// </summary>
        public void RefreshProgressBar()
        {
            if (_progressBar != null)
            {
                _progressBar.SetFillAmount(Rate);
                _progressBar.SetMaxValue(Max);
                _progressBar.SetValueText(Current, Max);

                _progressBar.RegisterOnDespawnCallback(ReleaseProgressBar);
            }
        }

        private void ReleaseProgressBar()
        {
            _progressBar = null;
        }

        public void ResetProgressBar()
        {
            if (_progressBar != null)
            {
                _progressBar.StopAllProgressCoroutines();
                _progressBar.ResetValueText();
                _progressBar.ResetFillAmount();
                _progressBar.ResetFrontFillAmount();
            }
        }

        public virtual void SetProgressBarIcon(string iconName)
        {
        }

        /// <summary>
        /// Animates down to the value divided by Max, e.g. 30 of 120 gives a fill of 0.25, and
        /// rounds the value for the text.
        /// </summary>
        protected void DecreaseProgressBar(float currentHealth)
        {
            if (_progressBar != null)
            {
                float targetRate = (float) currentHealth / (float) Max;
                _progressBar.DecreaseProgressBar(targetRate);

                _progressBar.DecreaseText(Mathf.RoundToInt(currentHealth));
            }
        }

        /// <summary>
        /// Animates from the old rate to the new one, e.g. going from 30 to 60 of 120 runs the fill
        /// from 0.25 to 0.5.
        /// </summary>
        protected void IncreaseProgressBar(float prevHealth, float currentHealth)
        {
            if (_progressBar != null)
            {
                float prevRate = (float)prevHealth / (float) Max;
                float currentRate = (float)currentHealth / (float) Max;
                _progressBar.Increase(prevRate, currentRate);
                _progressBar.SetValueText(Mathf.RoundToInt(currentHealth).ToString());
            }
        }

        public void IncreaseProgressBar(float targetRate, float duration, UnityAction onIncrese = null)
        {
            if (_progressBar != null)
            {
                _progressBar.IncreseProgressBar(targetRate, duration, onIncrese);
            }
        }

        #endregion // Progress Bar
    }
}
