/*
 * Tracks a purchasable item's currency, base price and per-purchase increment, and shows the price
 * through a pooled popup. The price grows linearly with the purchase count in _level. GetPrice
 * feeds TryUseWithUI, PayPrice and the popup, so after LevelUp or SetLevel callers should call
 * RefreshPriceInteraction to keep the shown number current. The popup is spawned and despawned
 * through ResourcesManager, and at most one is held.
 */
using Lean.Pool;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using ObmeRix.Data;
using UnityEngine.Events;
using ObmeRix.Data.Game;
using UnityEngine.Playables;
using ObmeRix.UI;

namespace ObmeRix
{
    public class PriceTag : XBehaviour
    {
        public CurrencyNames CurrencyName;
        public int Price;
        public int AddPrice; // 가격 증가 수치

        public Transform PriceInteractionOffset;

        private int _level; // 구매한 횟수
        private UIPriceInteraction _priceInteraction;

        public void Setup(CurrencyNames currencyName, int price, int addPrice = 0)
        {
            CurrencyName = currencyName;
            Price = price;
            AddPrice = addPrice;
        }

        public void SetLevel(int level)
        {
            _level = level;
        }

        public void LevelUp()
        {
            _level++;
        }

        /// <summary>
        /// A None currency or a price of zero counts as affordable and charges nothing; otherwise
        /// the currency data decides and handles the UI.
        /// </summary>
        public bool TryUseWithUI()
        {
            if (CurrencyName == CurrencyNames.None)
            {
                return true;
            }

            int price = GetPrice();
            if (price == 0)
            {
                return true;
            }

            return GameApp.data.currency.TryUseWithUI(CurrencyName, price);
        }

        /// <summary>
        /// Example: Price 100, AddPrice 20 and _level 3 give 160; a zero or negative level returns
        /// Price unchanged.
        /// </summary>
        public int GetPrice()
        {
            if (_level > 0)
            {
                return Price + (AddPrice * _level);
            }

            return Price;
        }

        public void PayPrice()
        {
            // Charges the levelled price directly, without the UI check that TryUseWithUI goes
            // through.
            GameApp.data.currency.Use(CurrencyName, GetPrice());
        }

        //-------------------------------------------------------------
        //  PriceInteraction 제어
        //-------------------------------------------------------------

        public bool TrySpawnPriceInteraction()
        {
            // Checks the base Price, not GetPrice, so a zero base price hides the popup even when
            // level-ups would give a non-zero price.
            if (CurrencyName == CurrencyNames.None)
            {
                return false;
            }

            if (Price == 0)
            {
                return false;
            }

            return true;
        }

        public void SpawnPriceInteraction()
        {
            if (_priceInteraction == null)
            {
                // Spawns only when no popup is held, so repeated calls do not stack popups;
                // RefreshPriceInteraction updates the number instead.
                _priceInteraction = ResourcesManager.SpawnPriceInteraction(CurrencyName, GetPrice(), PriceInteractionOffset);
            }
        }

        public virtual void DespawnPriceInteraction()
        {
            if (_priceInteraction != null)
            {
                ResourcesManager.Despawn(_priceInteraction.gameObject);
                _priceInteraction = null;
            }
        }

        public void RefreshPriceInteraction()
        {
            if (_priceInteraction != null)
            {
                _priceInteraction.Setup(CurrencyName, GetPrice());
            }
        }
    }
}
