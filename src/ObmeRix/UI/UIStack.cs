/*
 * Shows one status-effect stack: an icon, a count drawn as up to three digit sprites, and an
 * optional timer that hides the stack and then calls a completion callback. Activate loads the
 * stack data for StackName when none valid is held. RestartTimer reads that data's application
 * type to decide whether a running timer restarts or is left to finish. SetDuration must come
 * before RestartTimer, because a zero duration starts nothing and Deactivate sets it back to zero.
 * With UseIconGauge the icon's fill tracks elapsed time; otherwise the timer only waits.
 */
namespace ObmeRix.UI
{
	public class UIStack : XBehaviour
	{
		/// <summary>
		/// Drives the data lookup, the icon file name and the digit sprites.
		/// </summary>
		public StackNames StackName;
		public string StackNameString;
		/// <summary>
		/// When present, SetCount drives its "Level" float and SetIcon loads no sprite.
		/// </summary>
		public XAnimator Animator;

		public UCBaseImage StackIcon;
		public UCBaseImage Degree100Image;
		public UCBaseImage Degree10Image;
		public UCBaseImage Degree1Image;

		public bool UseIconGauge;

		/// <summary>
		/// Clone from JsonDataManager; treated as missing when null or when its TID is 0.
		/// </summary>
		private ObmeRix.Data.StackData _data;
		private float _duration;

		private UnityEngine.Events.UnityAction _onCompletedCallback;
		/// <summary>
		/// Non-null while a timer runs; StartTimer will not start a second one.
		/// </summary>
		private UnityEngine.Coroutine _coroutine;

		/// <summary>
		/// Unlike UIProgressBar, every reference is overwritten, including ones assigned in the
		/// inspector.
		/// </summary>
		public override void AutoGetComponents()
		{
			Animator = GetComponentInChildren<XAnimator>();

			StackIcon = this.FindComponent<UCBaseImage>("Icon Image");
			Degree100Image = this.FindComponent<UCBaseImage>("Degree100 Image");
			Degree10Image = this.FindComponent<UCBaseImage>("Degree10 Image");
			Degree1Image = this.FindComponent<UCBaseImage>("Degree1 Image");
		}

		/// <summary>
		/// Skipped when StackName is None, so an unset stack keeps its name string and icon.
		/// </summary>
		public override void AutoSetting()
		{
			if (StackName != StackNames.None)
			{
				StackNameString = StackName.ToString();
				SetIcon();
			}
		}

		public override void AutoNaming()
		{
		}

		private bool CheckVaildData()
		{
			if (_data == null || _data.TID == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Data is loaded only when missing or invalid, so a reactivated stack keeps its existing
		/// clone.
		/// </summary>
		public void Activate()
		{
			SetActive(true);

			if (CheckVaildData() == false)
			{
				_data = ObmeRix.Data.JsonDataManager.FindStackDataClone(StackName);
			}
		}

		public void Deactivate()
		{
			SetActive(false);
			_duration = 0.0f;
		}

		/// <summary>
		/// Builds the path from the converted name. Example: a name containing "bleeding" loads
		/// "abnormal_state_icon_bleeding".
		/// </summary>
		public void SetIcon()
		{
			if (Animator == null && StackIcon != null)
			{
				string name = ConvertString(StackName);
				UnityEngine.Sprite sprite = ResourcesManager.LoadSprite(string.Format("abnormal_state_icon_{0}", name));
				StackIcon.SetSprite(sprite);
			}
		}

		/// <summary>
		/// Values under 10 show only the ones digit. From 10 to 99 the tens digit is also shown.
		/// Above 99 all three are shown. Example: 42 shows 2 and 4 with hundreds hidden; 315 shows
		/// 5, 1 and 3. Each digit shown gets a punch-scale.
		/// </summary>
		public void SetCount(int stackLevel)
		{
			if (Animator != null)
			{
				// Float "Level"의 값에 따른 애니메이션 변화
				Animator.UpdateAnimatorFloat("Level", stackLevel);
			}

			// 1의 자릿수
			if (stackLevel < 10)
			{
				if (Degree1Image != null)
				{
					Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, stackLevel));
					Degree1Image.PunchScaleShort1Rewind();
				}

				if (Degree10Image != null)
				{
					Degree10Image.SetActive(false);
				}

				if (Degree100Image != null)
				{
					Degree100Image.SetActive(false);
				}
			}
			else if (stackLevel > 99)
			{
				int degree1 = stackLevel % 10;
				if (Degree1Image != null)
				{
					Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, degree1));
					Degree1Image.PunchScaleShort1Rewind();
				}

				// (315 % 100) * 0.1 = 1.5, floored to 1.
				int degree10 = UnityEngine.Mathf.FloorToInt(((stackLevel % 100) * 0.1f));
				if (Degree10Image != null)
				{
					Degree10Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, degree10));
					Degree10Image.SetActive(true);
					Degree10Image.PunchScaleShort1Rewind();
				}

				// For 1000 or more this gives 10 or more, and that number is passed as the digit.
				int degree100 = UnityEngine.Mathf.FloorToInt(stackLevel * 0.01f);
				if (Degree100Image != null)
				{
					Degree100Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, degree100));
					Degree100Image.SetActive(true);
					Degree100Image.PunchScaleShort1Rewind();
				}
			}
			else if (stackLevel > 9)
			{
				int degree1 = stackLevel % 10;
				if (Degree1Image != null)
				{
					Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, degree1));
					Degree1Image.PunchScaleShort1Rewind();
				}

				int degree10 = UnityEngine.Mathf.FloorToInt(((stackLevel % 100) * 0.1f));
				if (Degree10Image != null)
				{
					Degree10Image.SetSprite(SpriteEx.GetPixelNumberSprite(StackName, degree10));
					Degree10Image.SetActive(true);
					Degree10Image.PunchScaleShort1Rewind();
				}

				if (Degree100Image != null)
				{
					Degree100Image.SetActive(false);
				}
			}
		}

		/// <summary>
		/// A zero duration or an already running timer makes this return without starting anything.
		/// </summary>
		private void StartTimer()
		{
			if (_duration == 0.0f)
			{
				return;
			}
			if (_coroutine != null)
			{
				return;
			}

			if (UseIconGauge)
			{
				_coroutine = StartXCoroutine(ProcessTimeForFrame());
			}
			else
			{
				_coroutine = StartXCoroutine(ProcessTimer());
			}
		}

		private void StopTimer()
		{
			StopXCoroutine(ref _coroutine);
		}

		private System.Collections.IEnumerator ProcessTimer()
		{
			yield return new UnityEngine.WaitForSeconds(_duration);

			Deactivate();
			_onCompletedCallback?.Invoke();
			_coroutine = null;
		}

		/// <summary>
		/// The fill goes from 0 to 1 in fixed steps. Example: a 2 s duration with a 0.02 s step
		/// adds 0.01 per step. The fill is set to exactly 1 before the stack deactivates and the
		/// callback fires.
		/// </summary>
		private System.Collections.IEnumerator ProcessTimeForFrame()
		{
			float elapsedTime = 0.0f;
			UnityEngine.WaitForFixedUpdate waitForFixedUpdate = new();
			while (_duration > elapsedTime)
			{
				yield return waitForFixedUpdate;
				elapsedTime += UnityEngine.Time.fixedDeltaTime;

				StackIcon.SetFillAmount(elapsedTime / _duration);
			}

			StackIcon.SetFillAmount(1.0f);

			Deactivate();
			_onCompletedCallback?.Invoke();
			_coroutine = null;
		}

		/// <summary>
		/// Overlap stops the running timer and starts over from zero elapsed. Ignore starts a timer
		/// only when none is running, so a running one keeps its remaining time. Other application
		/// types, or missing data, do nothing.
		/// </summary>
		public void RestartTimer()
		{
			if (CheckVaildData())
			{
				if (_data.Application == ApplicationTypes.Overlap)
				{
					// 덮어씌움

					StopTimer();
					StartTimer();
				}
				else if (_data.Application == ApplicationTypes.Ignore)
				{
					// 새로 시작함

					StartTimer();
				}
			}
		}

		public void SetDuration(float duration)
		{
			_duration = duration;
		}

		public void SetCompletedCallback(UnityEngine.Events.UnityAction action)
		{
			_onCompletedCallback = action;
		}

		/// <summary>
		/// Any lowercased name containing "bleeding" or "poisoning" collapses to that word, so its
		/// variants share one icon; other names are only lowercased.
		/// </summary>
		private string ConvertString(StackNames stackName)
		{
			string name = stackName.ToString().ToLower();
			if (name.Contains("bleeding"))
			{
				return "bleeding";
			}
			if (name.Contains("poisoning"))
			{
				return "poisoning";
			}
			return name;
		}
	}
}
