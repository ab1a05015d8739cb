/*
 * Shows a fixed list of trade rows; up and down pick one, and deciding runs that row's trade.
 * Setup fills rows from the given trade items and refreshes the player's currency displays. After
 * a trade, every row re-checks affordability, because balances have changed.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class DlgTradeInformation : XDialog
    {
        public UCTradeItem[] Items;
        public UCCurrency[] PlayerCurrencies;
        public UIFollowObject FollowObject;

        public override DialogNames DialogName => DialogNames.Trade;

        protected void LateUpdate()
        {
            if (!_isDecided)
            {
                UpdateInput();
            }
        }

        public override void Setup(object[] param)
        {
            // The parameter array is cast directly, which only succeeds if the caller passed an
            // actual TradeItem[]. A plain object[] throws InvalidCastException.
            var tradeItems = (TradeItem[])param;
            for (int i = 0; i < Items.Length; i++)
            {
                if (tradeItems.Length > i)
                {
                    Items[i].Setup(tradeItems[i]);
                }
                else
                {
                    // Rows beyond the provided items get null, which UCTradeItem.Setup ignores, so
                    // those rows keep their previous contents.
                    Items[i].Setup(null);
                }
            }

            for (int i = 0; i < PlayerCurrencies.Length; i++)
            {
                PlayerCurrencies[i].RefreshText();
            }

            OnMove();
        }

        public override void SetFollowing(Transform target)
        {
            if (FollowObject != null)
            {
                FollowObject.Setup(target);
            }
        }

        protected override void MoveUp()
        {
            // Up and down clamp between 0 and MaxIndex. _isMove is set only when the index
            // actually changes.
            int index = Mathf.Max(0, _selectedIndex - 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void MoveDown()
        {
            int index = Mathf.Min(MaxIndex, _selectedIndex + 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void Decide()
        {
            for (int i = 0; i < Items.Length; i++)
            {
                if (_selectedIndex == i)
                {
                    // At most one row trades per Decide.
                    Items[i].Decide();
                    break;
                }
            }

            for (int i = 0; i < Items.Length; i++)
            {
                // A trade changes balances, so every row's red/white affordability is recomputed.
                Items[i].RefreshInputCurrency();
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            for (int i = 0; i < Items.Length; i++)
            {
                // Only the row at _selectedIndex shows its focus image.
                if (_selectedIndex == i)
                {
                    Items[i].Select();
                }
                else
                {
                    Items[i].Deselect();
                }
            }
        }
    }
}
