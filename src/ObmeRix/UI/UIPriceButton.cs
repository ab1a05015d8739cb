/*
 * A price button that uses the currency, price and flags stored by UIPrice. SetCurrency only
 * stores values; nothing is shown until Refresh draws the text and the icon and picks the text
 * color. Select, Deselect and Press set IsSelected where needed and play the matching animations.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    /// <summary>
    /// 가격 버튼
    /// - 가격과 재화 아이콘을 표시하고, 비싸면 가격을 빨간색으로 표시한다.
    /// - 선택/해제/누르기 애니메이션을 재생한다.
    /// </summary>
    public class UIPriceButton : UIPrice
    {
        public bool IsSelected;

        public void SetCurrency(CurrencyNames currency, int price)
        {
            m_currency = currency;
            m_price = price;
        }

        public void Refresh()
        {
            SetPriceText(m_price);
            SetIcon(m_currency);

            // At max level the price stays white even when it is too expensive.
            if (m_isExpensive && !m_isMaxLevel)
            {
                SetTextColor(Color.red);
            }
            else
            {
                SetTextColor(Color.white);
            }
        }

        public void Select()
        {
            IsSelected = true;
            AnimationSelect();
        }

        public void Deselect()
        {
            IsSelected = false;
            AnimationDeselect();
        }

        public void Press()
        {
            AnimationPress();
        }
    }
}
