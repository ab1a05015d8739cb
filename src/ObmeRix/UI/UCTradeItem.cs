/*
 * One trade row: pay an input currency amount to receive an output currency amount. Setup copies
 * the trade's names and counts into the row's display and private fields. RefreshInputCurrency
 * colors the input amount and arrow by whether the player can pay. Decide performs the exchange
 * through the shared currency data.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCTradeItem : XBehaviour
    {
        public UCCurrency InputCurrency;
        public UCCurrency OutputCurrency;
        public UCBaseImage FocusImage;
        public UCBaseImage ArrowImage;
        /// <summary>
        /// Currency spent by Decide, copied from the trade item in Setup.
        /// </summary>
        public CurrencyNames InputCurrencyName;
        public CurrencyNames OutputCurrencyName;

        /// <summary>
        /// Amount paid per trade; Setup sets it only when InputCurrency is assigned.
        /// </summary>
        private int m_inputCurrencyCount;
        private int m_outputCurrencyCount;

        public void Setup(TradeItem item)
        {
            if (item == null)
            {
                // A null item leaves the row's previous values in place.
                return;
            }

            if (InputCurrency != null)
            {
                InputCurrency.Name = item.Input;
                InputCurrency.Value = item.InputCount;
                InputCurrency.RefreshText();

                InputCurrencyName = item.Input;
                m_inputCurrencyCount = item.InputCount;

                // Colors the row at once so it shows affordability as soon as it appears.
                RefreshInputCurrency();
            }

            if (OutputCurrency != null)
            {
                OutputCurrency.Name = item.Output;
                OutputCurrency.Value = item.OutputCount;
                OutputCurrency.RefreshText();

                // Output name and count are stored only when OutputCurrency is assigned. Otherwise
                // a trade adds whatever value was already there.
                OutputCurrencyName = item.Output;
                m_outputCurrencyCount = item.OutputCount;
            }
        }

        public void RefreshInputCurrency()
        {
            // White means the input amount passes the TryUse check; red means it does not. The
            // arrow follows the same color.
            if (GameApp.data.currency.TryUse(InputCurrency.Name, m_inputCurrencyCount))
            {
                InputCurrency.SetTextColor(Color.white);
                ArrowImage.SetColor(Color.white);
            }
            else
            {
                InputCurrency.SetTextColor(Color.red);
                ArrowImage.SetColor(Color.red);
            }
        }

        public void Select()
        {
            if (FocusImage != null)
            {
                FocusImage.SetActive(true);
            }
        }

        public void Deselect()
        {
            if (FocusImage != null)
            {
                FocusImage.SetActive(false);
            }
        }

        public bool Decide()
        {
            if (ArrowImage != null)
            {
                // The arrow punches on every attempt, even a trade that fails.
                ArrowImage.PunchPosition1Rewind();
            }

            // The check runs before the exchange, so a failed check spends nothing. On success the
            // input is spent first, then the output is added, and true is returned.
            if (GameApp.data.currency.TryUse(InputCurrencyName, m_inputCurrencyCount))
            {
                GameApp.data.currency.Use(InputCurrencyName, m_inputCurrencyCount);
                GameApp.data.currency.Add(OutputCurrencyName, m_outputCurrencyCount);
                return true;
            }

            return false;
        }
    }
}
