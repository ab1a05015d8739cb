/*
 * Shows a price with a currency icon and drives an optional Animator for that display. SetPrice
 * stores the currency and amount, then writes the text and sets the icon. SetParameter stores the
 * expensive and max-level flags and writes a matching value to the Animator's "Parameter" float.
 * The text and icon methods read the max-level flag but SetParameter does not redraw them, so
 * SetParameter must run before SetPrice for the max-level look to show.
 */
namespace ObmeRix
{
    public class UIPrice : XBehaviour
    {
        /// <summary>
        /// Each value is cast to int and written as the Animator "Parameter" float.
        /// </summary>
        public enum Parameters
        {
            None = 0,

            /// <summary> 비쌈 </summary>
            Expensive = 1,

            /// <summary> 최대 레벨 </summary>
            MaxLevel = 2,
        }

        public ObmeRix.UI.UCBaseText PriceText;
        public UnityEngine.UI.Image CurrencyIconImage;
        public UnityEngine.Animator Animator;

        /// <summary>
        /// Picks SetPixelCurrencyIcon instead of SetCurrencyIcon when filling the icon image.
        /// </summary>
        public bool IsPixelCurrencyIcon;

        protected CurrencyNames m_currency;
        protected int m_price;

        protected int m_animatorParameter;
        protected bool m_isMaxLevel;
        protected bool m_isExpensive;

        /// <summary>
        /// The icon is searched only under the found text, so without a text the icon stays unset;
        /// the Animator must sit on this same object.
        /// </summary>
        public override void AutoSetting()
        {
            PriceText = GetComponentInChildren<ObmeRix.UI.UCBaseText>();
            if (PriceText != null)
            {
                CurrencyIconImage = PriceText.GetComponentInChildren<UnityEngine.UI.Image>();
            }
            Animator = GetComponent<UnityEngine.Animator>();
        }

        protected virtual void SetPriceText(int price)
        {
            if (PriceText != null)
            {
                if (m_isMaxLevel == true)
                {
                    // At max level the amount is ignored: "Max" is placed into a format string
                    // loaded from JSON data, and the text is moved to anchored position zero.
                    string maxFormat = Data.JsonDataManager.FindStringClone("LevelColorFormat");
                    PriceText.SetText(string.Format(maxFormat, "Max"));
                    PriceText.rectTransform.anchoredPosition = UnityEngine.Vector3.zero;
                }
                else
                {
                    // This branch does not restore the anchored position moved by the max-level
                    // branch.
                    PriceText.SetText(price.ToPriceString());
                }
            }
        }

        protected virtual void SetTextColor(UnityEngine.Color color)
        {
            if (PriceText != null)
            {
                PriceText.SetColor(color);
            }
        }

        protected void SetIcon(CurrencyNames currency)
        {
            if (CurrencyIconImage == null)
            {
                return;
            }

            // At max level the currency icon is hidden.
            if (m_isMaxLevel == true)
            {
                CurrencyIconImage.enabled = false;
            }
            else
            {
                CurrencyIconImage.enabled = true;

                if (IsPixelCurrencyIcon == true)
                {
                    CurrencyIconImage.SetPixelCurrencyIcon(currency);
                }
                else
                {
                    CurrencyIconImage.SetCurrencyIcon(currency);
                }
            }
        }

        public virtual void SetPrice(CurrencyNames currency, int price)
        {
            m_currency = currency;
            m_price = price;

            SetPriceText(price);
            SetIcon(currency);
        }

        public virtual void SetParameter(bool isExpensive, bool isMaxLevel)
        {
            m_isExpensive = isExpensive;
            m_isMaxLevel = isMaxLevel;

            if (Animator != null)
            {
                // Max level wins over expensive, so passing true for both writes 2, not 1.
                if (isMaxLevel == true)
                {
                    Animator.UpdateAnimatorFloatIfExists("Parameter", (int)Parameters.MaxLevel);
                }
                else if (isExpensive == true)
                {
                    Animator.UpdateAnimatorFloatIfExists("Parameter", (int)Parameters.Expensive);
                }
                else
                {
                    Animator.UpdateAnimatorFloatIfExists("Parameter", (int)Parameters.None);
                }
            }
        }

        /// <summary>
        /// Fires the "Press" trigger; AnimationSelect and AnimationDeselect do the same with
        /// "Select" and "Deselect", and all three do nothing without an Animator.
        /// </summary>
        public virtual void AnimationPress()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Press");
            }
        }

        public virtual void AnimationSelect()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Select");
            }
        }

        public virtual void AnimationDeselect()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Deselect");
            }
        }
    }
}
