/*
 * Shows one currency amount with an icon and an optional text background. In player mode the
 * amount comes from the currency data and updates on CURRENCY_UPDATED events for its Name. A
 * failed update blinks the text red and punches its scale. When IsNotPlayerCurrency is set, it
 * shows the fixed Value and listens to no events. Every text change also resizes the background.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
	public class UCCurrency : XBehaviour
	{
		public CurrencyNames Name;
		public int Value;
		public UCBaseImage Icon;
		public UCBaseText Text;
		public UITextBackground TextBackground;
		public bool IsBlockTween;
		public bool IsPixelCurrencyIcon;
		public bool IsNotPlayerCurrency;
		public bool UseRefreshOnStart;

		public override void AutoGetComponents()
		{
			Icon = GetComponentInChildren<UCBaseImage>();
			Text = GetComponentInChildren<UCBaseText>();
			TextBackground = GetComponent<UITextBackground>();
		}

		public override void AutoSetting()
		{
			RefreshText();
			RefreshCurrencyIcon();
		}

		public override void AutoNaming()
		{
		}

		protected override void OnStart()
		{
			base.OnStart();

			if (UseRefreshOnStart)
			{
				RefreshText();
				RefreshCurrencyIcon();
			}
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			// Only player currencies listen; the handlers ignore events for other currency names.
			if (!IsNotPlayerCurrency)
			{
				GlobalEvent<CurrencyNames>.Register(GlobalEventType.CURRENCY_UPDATED, OnCurrencyUpdate);
				GlobalEvent<CurrencyNames>.Register(GlobalEventType.CURRENCY_UPDATE_FAILED, OnCurrencyUpdateFailed);
			}
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			if (!IsNotPlayerCurrency)
			{
				GlobalEvent<CurrencyNames>.Unregister(GlobalEventType.CURRENCY_UPDATED, OnCurrencyUpdate);
				GlobalEvent<CurrencyNames>.Unregister(GlobalEventType.CURRENCY_UPDATE_FAILED, OnCurrencyUpdateFailed);
			}
		}

		private void OnCurrencyUpdate(CurrencyNames currencyName)
		{
			if (Name != currencyName)
			{
				return;
			}

			{
				// Rereads the stored amount, because the event carries only the currency name.
				int value = GameApp.data.currency.Get(Name);
				SetText(value.ToString());
			}
		}

		private void OnCurrencyUpdateFailed(CurrencyNames currencyName)
		{
			if (Name != currencyName)
			{
				return;
			}

			BlinkRed();
			PunchScale1RewindText();
		}

		public void RefreshCurrencyIcon()
		{
			if (Icon != null)
			{
				if (IsPixelCurrencyIcon)
				{
					// IsPixelCurrencyIcon picks between the pixel icon set and the regular one.
					Icon.SetPixelCurrencyIcon(Name);
				}
				else
				{
					Icon.SetCurrencyIcon(Name);
				}
			}
		}

		public void RefreshText()
		{
			if (!IsNotPlayerCurrency)
			{
				int value = GameApp.data.currency.Get(Name);
				SetText(value.ToString());
			}
			else
			{
				SetText(Value.ToString());
			}
		}

		public void RefreshFontColor()
		{
			if (GameApp.data == null)
			{
				return;
			}

			// The text is white when currency.TryUse accepts Value for Name and red otherwise.
			// Nothing happens before GameApp.data exists.
			if (GameApp.data.currency.TryUse(Name, Value))
			{
				SetTextColor(Color.white);
			}
			else
			{
				SetTextColor(Color.red);
			}
		}

		public void ActivateIcon()
		{
			if (Icon != null)
			{
				Icon.SetActive(true);
			}
		}

		public void DeactivateIcon()
		{
			if (Icon != null)
			{
				Icon.SetActive(false);
			}
		}

		public void ResetText()
		{
			if (Text != null)
			{
				Text.ResetText();
			}

			ResizeBackground();
		}

		public void SetText(string content)
		{
			if (Text != null)
			{
				Text.SetText(content);
			}

			ResizeBackground();
		}

		public void SetMaxLevelText()
		{
			if (Text != null)
			{
				Text.SetText(StringGetter.GetLevelMax());
			}

			ResizeBackground();
		}

		public void SetTextColor(Color color)
		{
			if (Text != null)
			{
				Text.SetColor(color);
			}
		}

		public void ResetTextColor()
		{
			if (Text != null)
			{
				// Resets to white, not to any color set before.
				Text.SetColor(Color.white);
			}
		}

		public void ResetTextPosition()
		{
			if (Text != null)
			{
				Text.rectTransform.anchoredPosition = Vector2.zero;
			}
		}

		private void PunchScale1RewindText()
		{
			if (Text != null)
			{
				Text.PunchScale1Rewind();
			}
		}

		private void BlinkRed()
		{
			SetTextColor(Color.red);
			// The text stays red for 0.15 seconds, then ResetTextColor turns it white.
			CoroutineNextTimer(0.15f, ResetTextColor);
		}

		private void ResizeBackground()
		{
			if (TextBackground != null)
			{
				TextBackground.ResizeBackground();
			}
		}
	}
}
