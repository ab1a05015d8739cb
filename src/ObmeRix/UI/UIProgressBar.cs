/*
 * Drives a pooled bar built from two sliders that animate a change from opposite edges. When
 * rising, SliderBack jumps to the target and SliderValue climbs after it; when falling,
 * SliderValue drops at once and SliderBack eases down as an afterimage. A separate coroutine
 * counts the number text toward a target. A front-fill marker flashes at the old or new position
 * on each change, or flickers in a loop while the bar sits at full. Each finished animation either
 * despawns the bar or starts a delayed fade-out, which can despawn it in turn. Coroutine handles
 * are kept so that a new animation can stop the one before it, and serialized flags can block
 * increase, decrease or despawn.
 */
namespace ObmeRix.UI
{
	public class UIProgressBar : XBehaviour, Lean.Pool.IPoolable
	{
		public SID OwnerSID;
		/// <summary>
		/// Afterimage slider: it jumps to the target on Increase and eases down during a decrease,
		/// so the gap between it and SliderValue shows the change.
		/// </summary>
		public UnityEngine.UI.Slider SliderBack;
		/// <summary>
		/// Main fill; FillAmount reads it, and the max-value flicker runs only while it is
		/// approximately 1.
		/// </summary>
		public UnityEngine.UI.Slider SliderValue;

		/// <summary>
		/// Marker image shown only during a flicker; OnInit and OnSpawn set it inactive.
		/// </summary>
		public UCBaseImage FrontFill;
		public UCBaseImage DisableFill;

		/// <summary>
		/// When present, alpha and fades go through it, and AutoGetComponents searches under it;
		/// when null those steps are skipped.
		/// </summary>
		public UICanvasGroupFader Fader;
		public UnityEngine.Animator animator;

		/// <summary>
		/// When false, SetDescText and RefreshDescText clear DescText instead of writing it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_useDescText;

		public UCBaseText DescText;
		public UCBaseImage DescImage;

		/// <summary>
		/// When false, the SetValueText overloads clear ValueText, and DecreaseText and
		/// DecreaseTimeText start no coroutine.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_useValueText;

		public UCBaseImage ValueImage;
		public UCBaseText ValueText;
		public UCBaseText SlashText;
		public UCBaseText MaxValueText;

		[UnityEngine.SerializeField]
		protected bool m_useLevelText;

		public UCBaseText LevelTextPro;

		[UnityEngine.SerializeField]
		protected bool m_useFadeIn;

		[UnityEngine.SerializeField]
		protected bool m_useFadeOut;

		/// <summary>
		/// Makes FadeOut register Despawn as the fader's completion callback.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_useFadeOutDespawn;

		/// <summary>
		/// Despawns the bar when a timed IncreseProgressBar ends at a target approximately equal to
		/// 1.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_useIncreseDespawn;

		[UnityEngine.SerializeField]
		protected bool m_useFlickerWhenValueMax;


		/// <summary>
		/// Turns Increase and IncreseProgressBar into an instant SetFillAmount with no animation or
		/// flicker.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_blockIncrese;

		[UnityEngine.SerializeField]
		protected bool m_blockDecrese;

		/// <summary>
		/// Makes Despawn return without doing anything, including the despawns requested at the end
		/// of animations and by the fader.
		/// </summary>
		[UnityEngine.SerializeField]
		protected bool m_blockDespawn;

		public float FadeInDuration = 0.5f;
		/// <summary>
		/// Default easing time for the one-argument DecreaseProgressBar.
		/// </summary>
		public float FadeOutDuration = 0.5f;

		/// <summary>
		/// Set only by Disable within this class.
		/// </summary>
		public bool IsDisable;

		/// <summary>
		/// One instance reused by every per-frame yield in this class.
		/// </summary>
		protected UnityEngine.WaitForEndOfFrame _waitFrame = new();
		/// <summary>
		/// Reused by SetValueText(int, int) when there is no MaxValueText.
		/// </summary>
		protected System.Text.StringBuilder _stringBuilder = new();

		/// <summary>
		/// Number the value-text coroutines count from. They set it to their target at the end, so
		/// the next call starts where the last one stopped; it starts at 0.
		/// </summary>
		protected float _currentValue;
		/// <summary>
		/// Stored by SetMaxValue; the max text comes from the argument of SetValueText(int, int)
		/// instead.
		/// </summary>
		protected float _maxValue;

		/// <summary>
		/// Handle of the running slider animation. While it is non-null, SetFillAmount leaves
		/// SliderBack alone so the running afterimage is not overwritten.
		/// </summary>
		protected UnityEngine.Coroutine _coroutineProgressBar;
		protected UnityEngine.Coroutine _coroutineValueText;

		/// <summary>
		/// One-shot flash started by Increase and DecreaseProgressBar.
		/// </summary>
		protected UnityEngine.Coroutine _coroutineFlickerFrontFill;
		/// <summary>
		/// Repeating flicker that runs while the bar is full.
		/// </summary>
		protected UnityEngine.Coroutine _coroutineFlickerFrontFillWhenValueMax;

		/// <summary>
		/// Single slot: each registration replaces the last. OnDespawn invokes it once and then
		/// clears it.
		/// </summary>
		public UnityEngine.Events.UnityAction _despawnCallback;

		/// <summary>
		/// Seconds the front fill stays visible per flash.
		/// </summary>
		const float kFrontFillFlickerDuration = 0.03f;
		/// <summary>
		/// Seconds the front fill stays hidden between flashes while full.
		/// </summary>
		const float kFrontFillFlickerRestTime = 0.03f;
		/// <summary>
		/// Seconds the fader waits before a fade-out starts.
		/// </summary>
		const float kFadeOutDelayTime = 3.0f;

		public float FillAmount
		{
			get
			{
				return SliderValue.value;
			}
		}

		#region Set Value

		/// <summary>
		/// Write-only switch. Setting the current value again does nothing, and turning it off
		/// clears all three value texts so no stale numbers stay on screen.
		/// </summary>
		public bool UseValueText
		{
			set
			{
				if (m_useValueText != value)
				{
					m_useValueText = value;
					if (value == false)
					{
						ResetValueText();
					}
				}
			}
		}

		#endregion Set Value

		/// <summary>
		/// Finds children by path under the fader if there is one, otherwise under this object;
		/// slider and text references that are already assigned are kept. Fader and animator are
		/// reassigned on every call, and ValueImage, Desc, Level and DisableFill are never looked
		/// up here.
		/// </summary>
		public override void AutoGetComponents()
		{
			Fader = GetComponentInChildren<UICanvasGroupFader>();
			animator = GetComponent<UnityEngine.Animator>();

			if (Fader != null)
			{
				if (SliderBack == null)
				{
					SliderBack = Fader.FindComponent<UnityEngine.UI.Slider>("Background Slider");
				}

				if (SliderValue == null)
				{
					SliderValue = Fader.FindComponent<UnityEngine.UI.Slider>("Value Slider");
				}

				if (FrontFill == null)
				{
					FrontFill = Fader.FindComponent<UCBaseImage>("Value Slider/Fill Area/Fill/Front Fill");
				}

				if (ValueText == null)
				{
					ValueText = Fader.FindComponent<UCBaseText>("Value Text");
				}

				if (SlashText == null)
				{
					SlashText = Fader.FindComponent<UCBaseText>("Value Text/Slash Text");
				}

				if (MaxValueText == null)
				{
					MaxValueText = Fader.FindComponent<UCBaseText>("Value Text/MaxValue Text");
				}
			}
			else
			{
				if (SliderBack == null)
				{
					SliderBack = FindComponent<UnityEngine.UI.Slider>("Background Slider");
				}

				if (SliderValue == null)
				{
					SliderValue = FindComponent<UnityEngine.UI.Slider>("Value Slider");
				}

				if (FrontFill == null)
				{
					FrontFill = FindComponent<UCBaseImage>("Value Slider/Fill Area/Fill/Front Fill");
				}

				if (ValueText == null)
				{
					ValueText = FindComponent<UCBaseText>("Value Text");
				}

				if (SlashText == null)
				{
					SlashText = FindComponent<UCBaseText>("Value Text/Slash Text");
				}

				if (MaxValueText == null)
				{
					MaxValueText = FindComponent<UCBaseText>("Value Text/MaxValue Text");
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			// Front Fill 비활성
			DeactivateFrontFill();
		}

		/// <summary>
		/// Hides the front fill on each reuse from the pool, so a marker left visible by the
		/// previous use does not show.
		/// </summary>
		public void OnSpawn()
		{
			DeactivateFrontFill();
		}

		/// <summary>
		/// The callback runs before it is cleared, so an action registered for one lifetime never
		/// fires on a later spawn.
		/// </summary>
		public void OnDespawn()
		{
			// Despawn 시에만 실행
			CallOnDespawnCallback();

			UnregisterOnDespawnCallback();
		}

		/// <summary>
		/// Only reports whether Despawn would act; it does not despawn.
		/// </summary>
		public bool TryDespawn()
		{
			return m_blockDespawn == false;
		}

		/// <summary>
		/// Clears the two animation handles and calls the fader's KillFade before returning the
		/// object to the pool with no delay. With m_blockDespawn set the whole call is skipped.
		/// </summary>
		public void Despawn()
		{
			if (m_blockDespawn)
			{
				return;
			}

			_coroutineProgressBar = null;
			_coroutineValueText = null;

			if (Fader != null)
			{
				Fader.KillFade();
			}

			ResourcesManager.Despawn(gameObject, 0.0f);
		}

		/// <summary>
		/// Stops every coroutine on this behaviour, including the flickers, and hides the bar by
		/// alpha 0 while leaving it spawned.
		/// </summary>
		public void Disable()
		{
			StopAllCoroutines();
			_coroutineProgressBar = null;
			_coroutineValueText = null;

			IsDisable = true;

			SetAlpha(0.0f);
		}

		public virtual void SetIcon(string iconName)
		{
		}

		public void SetMaxValue(int newMax)
		{
			_maxValue = newMax;
		}

		/// <summary>
		/// Both sliders receive the mapped value. SliderBack is skipped while an animation runs.
		/// Example: while SliderBack eases from 0.8 toward 0.5, SetFillAmount(0.4) moves
		/// SliderValue to 0.4 and SliderBack keeps animating to 0.5.
		/// </summary>
		public virtual void SetFillAmount(float fillAmount)
		{
			fillAmount = CalculateFillAmount(fillAmount);

			if (_coroutineProgressBar == null && SliderBack != null)
			{
				SliderBack.value = fillAmount;
			}

			if (SliderValue != null)
			{
				SliderValue.value = fillAmount;
			}
		}

		/// <summary>
		/// Writes a raw 0 to both sliders without CalculateFillAmount and leaves running coroutines
		/// alone.
		/// </summary>
		public void ResetFillAmount()
		{
			if (SliderBack != null)
			{
				SliderBack.value = 0.0f;
			}

			if (SliderValue != null)
			{
				SliderValue.value = 0.0f;
			}
		}

		/// <summary>
		/// Hook for subclasses. Every other slider write in this class passes through it before
		/// reaching a slider; the base version returns the value unchanged.
		/// </summary>
		protected virtual float CalculateFillAmount(float fillAmount)
		{
			return fillAmount;
		}

		/// <summary>
		/// Tints only the Image on SliderValue's fill rect; SliderBack keeps its colour.
		/// </summary>
		public void SetFillColor(UnityEngine.Color color)
		{
			if (SliderValue != null)
			{
				SliderValue.fillRect.GetComponent<UnityEngine.UI.Image>().color = color;
			}
		}

		public void SetUseIncreseDespawn(bool value)
		{
			m_useIncreseDespawn = value;
		}

		#region Value Image

		public void SetValueImageSprite(UnityEngine.Sprite sprite)
		{
			if (ValueImage != null)
			{
				ValueImage.SetSprite(sprite);
			}
		}

		public void ShowValueImage()
		{
			if (ValueImage != null)
			{
				ValueImage.SetEnabled(true);
			}
		}

		public void HideValueImage()
		{
			if (ValueImage != null)
			{
				ValueImage.SetEnabled(false);
			}
		}

		#endregion Value Image

		#region Value Text

		/// <summary>
		/// Clears value, slash and max texts together; used when value text is switched off and
		/// when a countdown reaches zero.
		/// </summary>
		public void ResetValueText()
		{
			if (ValueText != null)
			{
				ValueText.ResetText();
			}
			if (SlashText != null)
			{
				SlashText.ResetText();
			}
			if (MaxValueText != null)
			{
				MaxValueText.ResetText();
			}
		}

		/// <summary>
		/// Writes only ValueText; SlashText and MaxValueText are left as they are.
		/// </summary>
		public void SetValueText(string value)
		{
			if (ValueText != null)
			{
				if (m_useValueText)
				{
					ValueText.SetText(value);
				}
				else
				{
					ValueText.ResetText();
				}
			}
		}

		/// <summary>
		/// With MaxValueText, the current and max values go to separate texts. Without it, only the
		/// current value is written and max is dropped. SlashText is never touched here.
		/// </summary>
		public void SetValueText(int current, int max)
		{
			if (ValueText != null)
			{
				if (m_useValueText)
				{
					if (MaxValueText != null)
					{
						ValueText.SetText(current.ToString());
						MaxValueText.SetText(max.ToString());
					}
					else
					{
						_stringBuilder.Clear();
						_stringBuilder.Append(current);
						ValueText.SetText(_stringBuilder.ToString());
					}
				}
				else
				{
					ValueText.ResetText();
				}
			}
		}

		/// <summary>
		/// Counts in either direction despite the name, restarting the text coroutine from
		/// _currentValue.
		/// </summary>
		public virtual void DecreaseText(float targetValue)
		{
			if (m_useValueText)
			{
				StopCoroutineProgressValue();
				_coroutineValueText = StartXCoroutine(ProcessUpdateProgressValue(targetValue));
			}
		}

		/// <summary>
		/// The step is ceil(difference / 10), or 1 when the difference is under 10, so a change
		/// takes about ten frames. Example: from 0 to 57 the step is 6, showing 6, 12, …, 54; the
		/// leftover 3 is not more than 6, so the loop exits and 57 is written. A zero difference
		/// writes the target at once.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessUpdateProgressValue(float targetValue)
		{
			float difference = UnityEngine.Mathf.Abs(_currentValue - targetValue);
			int changedValue = UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Abs(_currentValue - targetValue) / 10.0f);
			if (difference < 10)
			{
				changedValue = 1;
			}
			// Looping only while the gap exceeds one step means no step overshoots; the remainder
			// is snapped after the loop.
			while (difference > changedValue)
			{
				if (_currentValue > targetValue)
				{
					_currentValue -= changedValue;
				}
				else
				{
					_currentValue += changedValue;
				}

				SetValueText(_currentValue.ToString());
				yield return _waitFrame;
				difference = UnityEngine.Mathf.Abs(_currentValue - targetValue);
			}
			_currentValue = targetValue;
			SetValueText(_currentValue.ToString());
			_coroutineValueText = null;
		}

		public virtual void DecreaseTimeText(float targetValue)
		{
			if (m_useValueText)
			{
				StopCoroutineProgressValue();
				_coroutineValueText = StartXCoroutine(ProcessUpdateProgressTimeValue(targetValue));
			}
		}

		/// <summary>
		/// The step is the frame time captured once at the start, so the text counts at roughly
		/// real-time speed. Values above 1 show ceiled whole seconds and smaller ones show one
		/// decimal, both with a small rich-text "s". Example: 2.3 shows "3s" and 0.74 shows "0.7s".
		/// At the end a zero target clears the texts; any other target is written as a plain number
		/// without the suffix.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessUpdateProgressTimeValue(float targetValue)
		{
			float difference = UnityEngine.Mathf.Abs(_currentValue - targetValue);
			float changedValue = UnityEngine.Time.deltaTime;
			while (difference > changedValue)
			{
				if (_currentValue > targetValue)
				{
					_currentValue -= changedValue;
				}
				else
				{
					_currentValue += changedValue;
				}

				if (_currentValue > 1.0f)
				{
					SetValueText(string.Format("{0}<size=15>s</size>", (int)UnityEngine.Mathf.CeilToInt(_currentValue)));
				}
				else
				{
					SetValueText(string.Format("{0:0.0}<size=15>s</size>", _currentValue));
				}

				yield return _waitFrame;
				difference = UnityEngine.Mathf.Abs(_currentValue - targetValue);
			}
			_currentValue = targetValue;

			if (_currentValue.IsZero())
			{
				ResetValueText();
			}
			else
			{
				SetValueText(_currentValue.ToString());
			}
			_coroutineValueText = null;
		}

		#endregion Value Text

		#region Level Value Text

		public void SetLevelText(string levelText)
		{
			if (m_useLevelText)
			{
				if (LevelTextPro != null)
				{
					LevelTextPro.SetText(levelText);
				}
			}
		}

		#endregion Limit Level Value Text

		#region Desc Text

		public void SetDescText(string Desc)
		{
			if (DescText != null)
			{
				if (m_useDescText)
				{
					DescText.SetText(Desc);
				}
				else
				{
					DescText.ResetText();
				}
			}
		}

		// Desc Image

		public void SetDescImageSprite(UnityEngine.Sprite sprite)
		{
			if (DescImage != null)
			{
				DescImage.SetSprite(sprite);
			}
		}

		public void ShowDescImage()
		{
			if (DescImage != null)
			{
				DescImage.SetEnabled(true);
			}
		}

		public void HideDescImage()
		{
			if (DescImage != null)
			{
				DescImage.SetEnabled(false);
			}
		}

		// Desc Text

		public void PunchScale1DescText()
		{
			if (DescText != null)
			{
				DescText.PunchScale1Rewind();
			}
		}

		public void PunchScale2DescText()
		{
			if (DescText != null)
			{
				DescText.PunchScale2Rewind();
			}
		}

		/// <summary>
		/// Alpha is reset to 1 first, so the fade always starts from fully visible.
		/// </summary>
		public void FadeOutDescText(float duration)
		{
			if (DescText != null)
			{
				DescText.SetAlpha(1.0f);
				DescText.FadeOut(duration);
			}
		}

		public void RefreshDescText()
		{
			if (DescText != null)
			{
				if (m_useDescText)
				{
					DescText.RefreshText();
				}
				else
				{
					DescText.ResetText();
				}
			}
		}

		#endregion Desc Text

		#region 차오르는 Main Slider

		/// <summary>
		/// SliderBack jumps to the target first to mark where the fill is heading. Running bar
		/// animations and both flickers are stopped, then SliderValue climbs at a fixed rate and
		/// the front fill flashes at prevFillAmount to mark the starting point. The flash starts
		/// even when SliderValue is null.
		/// </summary>
		public virtual void Increase(float prevFillAmount, float targetFillAmount)
		{
			if (m_blockIncrese)
			{
				SetFillAmount(targetFillAmount);
				return;
			}

			if (SliderBack != null)
			{
				SliderBack.value = CalculateFillAmount(targetFillAmount);
			}

			StopCoroutineProgressBar();
			StopCoroutineFlickerFrontFill();
			StopCoroutineFlickerFrontFillWhenValueMax();

			if (SliderValue != null)
			{
				_coroutineProgressBar = StartXCoroutine(ProcessIncreaseProgressBar(targetFillAmount));
			}

			StartFlickerFrontFill(prevFillAmount);
		}

		/// <summary>
		/// Unlike Increase, this does not stop a running animation or touch SliderBack or the front
		/// fill. OnIncrese fires at once when blocked and at the end of the animation otherwise; it
		/// never fires when SliderValue is null.
		/// </summary>
		public void IncreseProgressBar(float targetFillAmount, float duration, UnityEngine.Events.UnityAction OnIncrese)
		{
			if (m_blockIncrese)
			{
				SetFillAmount(targetFillAmount);
				OnIncrese?.Invoke();
			}
			else
			{
				if (SliderValue != null)
				{
					_coroutineProgressBar = StartXCoroutine(ProcessIncreaseProgressBar(targetFillAmount, duration, OnIncrese));
				}
			}
		}

		/// <summary>
		/// Eases linearly from the current SliderValue to the target over duration, in fixed-update
		/// steps. Example: 0.2 to 0.8 over 0.5 s with a 0.02 s step adds 0.024 per step (0.224
		/// after the first), taking about 25 steps. A duration of 0 or less skips the loop and
		/// snaps to the target.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessIncreaseProgressBar(float targetFillAmount, float duration, UnityEngine.Events.UnityAction OnIncrese)
		{
			float elapsedTime = 0.0f;

			// 이전 값
			float prevValue = SliderValue.value;

			// 이전 값과 목표 값의 차이값
			float difference = targetFillAmount - prevValue;

			float progress = 0.0f;
			float dif = 0.0f;

			UnityEngine.WaitForFixedUpdate wait = new();

			while (duration > elapsedTime)
			{
				yield return wait;

				// DeltaTime을 증가
				elapsedTime += UnityEngine.Time.fixedDeltaTime;

				// 증가한 DeltaTime 기준 점점 0이 되도록
				progress = (duration - elapsedTime) / duration;
				dif = difference * (1.0f - progress);

				// elapsedTime 총합이 duration을 넘어 0이 되었을 때
				// 증가에 영향을 미치는 모든 변수가 0이 되고 값이 변하지 않음

				// 이전 값 + 두 값 사이 차이 * 점점 적어지는 증가량 만큼 더해지며 보간
				// elapsedTime 값이 최대일 때 targetFillAmount에 근사

				float fillAmount = CalculateFillAmount(prevValue + dif);
				SliderValue.value = fillAmount;
			}

			// The snap removes any error left by the stepped elapsed time.
			SliderValue.value = CalculateFillAmount(targetFillAmount);

			OnIncrese?.Invoke();

			// 값이 MAX일 경우 사라짐
			// HP, SP, 그 이외의 Progress Bar에 차오를 값이 있을 때

			if (UnityEngine.Mathf.Approximately(1.0f, targetFillAmount))
			{
				// Increse Despawn
				if (m_useIncreseDespawn)
				{
					// Runs only when the target is full and increase-despawn is on; a full bar
					// without the flag neither despawns nor fades.
					Despawn();
				}
			}
			else
			{
				// Any target short of full fades out after kFadeOutDelayTime.
				FadeOut();
			}

			// Cleared before the max-value flicker check that follows, which starts only if
			// SliderValue now reads approximately 1.
			_coroutineProgressBar = null;

			// Front Fill 차오른 State 표시
			FlickerFrontFillWhenMax();
		}

		/// <summary>
		/// Climbs 0.5 per second of frame time. Example: 0.2 to 0.8 takes about 1.2 s. The loop
		/// compares the mapped slider value with the raw target; a target below the current value
		/// skips the loop and snaps straight down to it.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessIncreaseProgressBar(float targetFillAmount)
		{
			float value = SliderValue.value;
			while (SliderValue.value < targetFillAmount)
			{
				yield return _waitFrame;
				value += (UnityEngine.Time.deltaTime * 0.5f);
				SliderValue.value = CalculateFillAmount(value);
			}
			SliderValue.value = CalculateFillAmount(targetFillAmount);
			_coroutineProgressBar = null;

			// Front Fill 차오른 State 표시
			FlickerFrontFillWhenMax();
		}

		#endregion 차오르는 Main Slider

		#region 소진되는 이전 Slider

		/// <summary>
		/// Uses FadeOutDuration as the easing time and passes no callback.
		/// </summary>
		public void DecreaseProgressBar(float targetFillAmount)
		{
			DecreaseProgressBar(targetFillAmount, FadeOutDuration, null);
		}

		/// <summary>
		/// When blocked, the fill jumps and OnDecrease fires at once. Otherwise the bar is made
		/// fully visible, running animations and flickers stop, the afterimage starts, and the
		/// front fill flashes at the new level.
		/// </summary>
		public void DecreaseProgressBar(float targetFillAmount, float fadeOutDuration, UnityEngine.Events.UnityAction OnDecrease)
		{
			if (m_blockDecrese)
			{
				SetFillAmount(targetFillAmount);
				OnDecrease?.Invoke();
			}
			else
			{
				// Restores visibility in case a fade-out or Disable left the bar transparent.
				SetAlpha(1.0f);

				StopCoroutineProgressBar();
				StopCoroutineFlickerFrontFill();
				StopCoroutineFlickerFrontFillWhenValueMax();
				StartDecreaseProgressBar(targetFillAmount, fadeOutDuration, OnDecrease);

				// Front Fill 점으로 깜빡임
				StartFlickerFrontFill(targetFillAmount);
			}
		}

		/// <summary>
		/// With both sliders, SliderValue drops to the target immediately and SliderBack eases down
		/// behind it. With only SliderValue, that slider eases itself. With no SliderValue nothing
		/// runs and OnDecrease never fires.
		/// </summary>
		protected void StartDecreaseProgressBar(float targetFillAmount, float duration, UnityEngine.Events.UnityAction OnDecrease)
		{
			// BackSlider를 이용하여 새로 갱신된 체력을 체력바의 최대값으로 설정
			if (SliderBack != null && SliderValue != null)
			{
				// 최대 체력을 갱신된 체력으로 설정
				float maxHealth = CalculateFillAmount(targetFillAmount);
				SliderValue.value = maxHealth;
				_coroutineProgressBar = StartXCoroutine(ProcessDecreaseProgressBar(SliderBack, targetFillAmount, duration, OnDecrease));
			}
			else if (SliderValue != null)
			{
				_coroutineProgressBar = StartXCoroutine(ProcessDecreaseProgressBar(SliderValue, targetFillAmount, duration, OnDecrease));
			}
		}

		/// <summary>
		/// Mirror of the timed increase. Example: 1.0 to 0.4 over 0.5 s reads 0.7 at 0.25 s. If the
		/// slider starts below the target, the difference is negative and it eases up instead.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessDecreaseProgressBar(UnityEngine.UI.Slider slider, float targetFillAmount, float duration, UnityEngine.Events.UnityAction OnDecrease)
		{
			float elapsedTime = 0.0f;

			// 이전 값
			float prevValue = slider.value;

			// 이전 값과 목표 값의 차이값
			float difference = prevValue - targetFillAmount;

			float progress = 0.0f;
			float dif = 0.0f;

			UnityEngine.WaitForFixedUpdate wait = new();

			while (duration > elapsedTime)
			{
				yield return wait;

				// DeltaTime을 증가
				elapsedTime += UnityEngine.Time.fixedDeltaTime;

				// 증가한 DeltaTime 기준 점점 0이 되도록
				progress = (duration - elapsedTime) / duration;
				dif = difference * (1.0f - progress);

				// elapsedTime 총합이 duration을 넘어 0이 되었을 때
				// 증가에 영향을 미치는 모든 변수가 0이 되고 값이 변하지 않음

				// 이전 값 + 두 값 사이 차이 * 점점 적어지는 증가량 만큼 더해지며 보간
				// elapsedTime 값이 최대일 때 targetFillAmount에 근사
				slider.value = CalculateFillAmount(prevValue - dif);
			}

			// The snap removes any error left by the stepped elapsed time.
			slider.value = CalculateFillAmount(targetFillAmount);

			OnDecrease?.Invoke();

			// 값이 0일 경우 사라짐
			// Energy, Stack 100% 채웠을 때 사라짐
			// Damaged 잔상
			// 잔상은 0일 때 사라지지 않고 값이 모두 소모되었을 때 사라짐
			// 실제 Slider Value는 내려가며 HP 감소의 시각 효과를 이룸

			if (targetFillAmount.IsZero())
			{
				// An empty bar despawns, unless m_blockDespawn is set.
				Despawn();
			}
			else
			{
				// A partly filled bar fades out after the delay instead of despawning.
				FadeOut();
			}

			_coroutineProgressBar = null;
		}

		#endregion 소진되는 이전 Slider

		#region Kill, Stop Coroutine

		/// <summary>
		/// Stops bar, flash and text coroutines; the full-value flicker keeps running.
		/// </summary>
		public void StopAllProgressCoroutines()
		{
			StopCoroutineProgressBar();
			StopCoroutineFlickerFrontFill();
			StopCoroutineProgressValue();
		}

		private void StopCoroutineProgressBar()
		{
			StopXCoroutine(ref _coroutineProgressBar);
		}

		private void StopCoroutineProgressValue()
		{
			StopXCoroutine(ref _coroutineValueText);
		}

		#endregion Kill, Stop Coroutine

		#region OnDespawnCallback

		/// <summary>
		/// Replaces any earlier callback; only one is kept.
		/// </summary>
		public void RegisterOnDespawnCallback(UnityEngine.Events.UnityAction action)
		{
			_despawnCallback = action;
		}

		private void UnregisterOnDespawnCallback()
		{
			_despawnCallback = null;
		}

		private void CallOnDespawnCallback()
		{
			_despawnCallback?.Invoke();
		}

		#endregion OnDespawnCallback

		#region - FadeIn, OUt -

		public void SetAlpha(float alpha)
		{
			if (Fader != null)
			{
				Fader.SetAlpha(alpha);
			}
		}

		/// <summary>
		/// Runs only when there is a fader and m_useFadeIn is set.
		/// </summary>
		public void FadeIn()
		{
			if (Fader != null && m_useFadeIn)
			{
				Fader.SetDuration(FadeInDuration);
				Fader.FadeIn();
			}
		}

		/// <summary>
		/// Does nothing without a fader or with m_useFadeOut off. The fade length comes from
		/// FadeInDuration, with a kFadeOutDelayTime delay. Despawn is registered as the completion
		/// callback only when m_useFadeOutDespawn is set.
		/// </summary>
		public void FadeOut()
		{
			if (Fader == null)
			{
				return;
			}
			if (m_useFadeOut == false)
			{
				return;
			}

			Fader.SetDuration(FadeInDuration);
			Fader.SetDelayTime(kFadeOutDelayTime);
			if (m_useFadeOutDespawn)
			{
				Fader.SetCompeletedCallback(Despawn);
			}
			Fader.FadeOut();
		}

		#endregion - FadeIn, OUt -

		#region - Front Fill -

		public void ActivateFrontFill()
		{
			if (FrontFill != null)
			{
				FrontFill.SetActive(true);
			}
		}

		public void DeactivateFrontFill()
		{
			if (FrontFill != null)
			{
				FrontFill.SetActive(false);
			}
		}

		/// <summary>
		/// Uses SetEnabled, a separate switch from the SetActive calls that the flickers use.
		/// </summary>
		public void DisableFrontFill()
		{
			if (FrontFill != null)
			{
				FrontFill.SetEnabled(false);
			}
		}

		public void SwitchFrontFill()
		{
			if (FrontFill != null)
			{
				FrontFill.SwitchEnabled();
			}
		}

		public void SetFrontFillAmount(float fillAmount)
		{
			if (FrontFill != null)
			{
				FrontFill.SetFillAmount(fillAmount);
			}
		}

		public void ResetFrontFillAmount()
		{
			if (FrontFill != null)
			{
				FrontFill.SetFillAmount(0.0f);
			}
		}

		/// <summary>
		/// Needs m_useFlickerWhenValueMax and a SliderValue approximately equal to 1; a running
		/// loop is stopped and started fresh.
		/// </summary>
		public void FlickerFrontFillWhenMax()
		{
			if (m_useFlickerWhenValueMax == false)
			{
				return;
			}

			if (UnityEngine.Mathf.Approximately(FillAmount, 1.0f) == false)
			{
				return;
			}

			StopCoroutineFlickerFrontFillWhenValueMax();
			StartXCoroutineFlickerFrontFillWhenValueMax();
		}

		/// <summary>
		/// Does not stop an earlier flash itself; callers stop it first.
		/// </summary>
		private void StartFlickerFrontFill(float front_fill_amount)
		{
			_coroutineFlickerFrontFill = StartXCoroutine(ProcessFlickerFrontFill(front_fill_amount));
		}

		private void StopCoroutineFlickerFrontFill()
		{
			StopXCoroutine(ref _coroutineFlickerFrontFill);
		}

		/// <summary>
		/// A single flash: show the marker at the given fill, wait kFrontFillFlickerDuration, then
		/// hide it.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessFlickerFrontFill(float value)
		{
			ActivateFrontFill();
			SetFrontFillAmount(value);
			yield return new UnityEngine.WaitForSeconds(kFrontFillFlickerDuration);
			DeactivateFrontFill();

			_coroutineFlickerFrontFill = null;
		}

		private void StartXCoroutineFlickerFrontFillWhenValueMax()
		{
			_coroutineFlickerFrontFillWhenValueMax = StartXCoroutine(ProcessFlickerFrontFillWhenValueMax());
		}

		private void StopCoroutineFlickerFrontFillWhenValueMax()
		{
			StopXCoroutine(ref _coroutineFlickerFrontFillWhenValueMax);
		}

		/// <summary>
		/// Alternates 0.03 s on and 0.03 s off, about 16 flashes per second. Fullness is checked
		/// only after each off phase, so the loop ends at the first check after the bar drops below
		/// full.
		/// </summary>
		protected virtual System.Collections.IEnumerator ProcessFlickerFrontFillWhenValueMax()
		{
			// 점으로 깜빡임
			while (UnityEngine.Mathf.Approximately(FillAmount, 1.0f))
			{
				ActivateFrontFill();
				yield return new UnityEngine.WaitForSeconds(kFrontFillFlickerDuration);
				DeactivateFrontFill();
				yield return new UnityEngine.WaitForSeconds(kFrontFillFlickerRestTime);
			}
			_coroutineFlickerFrontFillWhenValueMax = null;
		}

		#endregion - Front Fill -

		#region - Disable Fill -

		/// <summary>
		/// Shows or hides the disabled overlay by enabling its image.
		/// </summary>
		public void SetDisableFill(bool value)
		{
			if (DisableFill != null)
			{
				DisableFill.SetEnabled(value);
			}
		}

		#endregion - Disable Fill -
	}
}
