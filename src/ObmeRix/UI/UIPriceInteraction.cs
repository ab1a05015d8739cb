/*
 * Price tag that shows an amount, a currency sprite and an affordability color. Setup stores the
 * currency and price and redraws all three. A CURRENCY_UPDATED event for the same currency re-runs
 * Setup while the tag is active in the hierarchy, so the color follows the currency data. Press
 * punches the scale and flashes the image's _Blend material color.
 */
using UnityEngine;
using System.Collections;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UIPriceInteraction : XBehaviour
    {
        public UCBaseText Text;
        public UCBaseImage Image;

        private Color redColor = new Color(1, 0, 0, 0);
        private CurrencyNames currency;
        private int price;

        private Coroutine coroutine = null;

        public override void AutoGetComponents()
        {
            Text = GetComponentInChildren<UCBaseText>();
            Image = GetComponentInChildren<UCBaseImage>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent<CurrencyNames>.Register(GlobalEventType.CURRENCY_UPDATED, OnCurrencyUpdate);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<CurrencyNames>.Unregister(GlobalEventType.CURRENCY_UPDATED, OnCurrencyUpdate);
        }

        /// <summary>
        /// Inactive tags skip updates and get fresh values on the next Setup.
        /// </summary>
        private void OnCurrencyUpdate(CurrencyNames currency)
        {
            if (ActiveInHierarchy)
            {
                if (this.currency == currency)
                {
                    Setup(this.currency, price);
                }
            }
        }

        public void Setup(CurrencyNames currency, int price)
        {
            this.currency = currency;
            this.price = price;
            RefreshText();
            RefreshTextColor();
            SetSprite();
        }

        private void RefreshText()
        {
            if (Text != null)
            {
                Text.SetText(price.ToPriceString());
            }
        }

        /// <summary>
        /// White when TryUse returns true for this currency and price, red when it returns false.
        /// </summary>
        private void RefreshTextColor()
        {
            if (GameApp.data.currency.TryUse(currency, price))
            {
                Text.SetColor(Color.white);
            }
            else
            {
                Text.SetColor(Color.red);
            }
        }

        private void SetSprite()
        {
            if (Image != null)
            {
                // The sprite name comes from the currency through SpriteEx.
                Sprite imageSprite = ResourcesManager.LoadSprite(SpriteEx.GetPixelCurrencyTextureName(currency));
                Image.SetSprite(imageSprite);
            }
        }

        /// <summary>
        /// The coroutine guard keeps flashes from overlapping; presses during a flash only punch
        /// the scale.
        /// </summary>
        public void Press()
        {
            PunchScale1Rewind();

            if (coroutine == null)
            {
                coroutine = StartXCoroutine(ProcessBlendColor());
            }
        }

        /// <summary>
        /// Holds the flash color for 0.1 seconds, then clears the blend and frees the guard for the
        /// next press.
        /// </summary>
        private IEnumerator ProcessBlendColor()
        {
            SetMaterialColor(redColor);
            yield return new WaitForSeconds(0.1f);
            SetMaterialColor(Color.clear);

            coroutine = null;
        }

        private void SetMaterialColor(Color color)
        {
            if (Image != null)
            {
                Image.SetMaterialColor("_Blend", color);
            }
        }
    }
}
