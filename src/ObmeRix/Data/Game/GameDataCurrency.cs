/*
 * Holds five currency balances as plain int fields and exposes them by CurrencyNames. Names with
 * no case in a switch are ignored by Add, Use and Set, read as 0 by Get, and raise no event. Every
 * change that is applied sends CURRENCY_UPDATED. The TryUse methods only check balances; the
 * caller must then call Use to deduct.
 */
namespace ObmeRix.Data.Game
{
    using UnityEngine;

    [System.Serializable]
    public class GameDataCurrency
    {
        public int m_gem;

        public int m_rose;

        public int m_coin;

        public int m_chip;

        public int m_cube;


        /// <summary>
        /// Checks only that the balance covers amount; nothing is deducted. Unknown names read as
        /// 0, so they pass only for amounts of 0 or less.
        /// </summary>
        public bool TryUse(CurrencyNames currencyName, int amount)
        {
            if (Get(currencyName) >= amount)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CurrencyNames.None always passes. On a shortfall it shows a warning over the player
        /// character when one and its text manager exist, then sends CURRENCY_UPDATE_FAILED and
        /// returns false.
        /// </summary>
        public bool TryUseWithUI(CurrencyNames currencyName, int amount)
        {
            if (currencyName == CurrencyNames.None)
            {
                return true;
            }

            // 재화가 부족하지 않은지 확인
            if (Get(currencyName) >= amount)
            {
                return true;
            }

            // 재화 부족 팝업 루틴
            if (CharacterManager.playerCharacter != null)
            {
                if (CharacterManager.playerCharacter.floatyTextManager != null)
                {
                    CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyWarningText(WarningTypes.LackOfGoods);
                }
            }
            GlobalEvent<CurrencyNames>.Send(GlobalEventType.CURRENCY_UPDATE_FAILED, currencyName);
            return false;
        }

        /// <summary>
        /// Adds amount with no lower bound or overflow check, so a negative amount lowers the
        /// balance.
        /// </summary>
        public void Add(CurrencyNames currencyName, int amount)
        {
            switch (currencyName)
            {
                case CurrencyNames.Gem:
                    m_gem += amount;
                    break;

                case CurrencyNames.Rose:
                    m_rose += amount;
                    break;

                case CurrencyNames.Coin:
                    m_coin += amount;
                    break;

                case CurrencyNames.Chip:
                    m_chip += amount;
                    break;

                case CurrencyNames.Cube:
                    m_cube += amount;
                    break;

                default:
                    return;
            }

            GlobalEvent<CurrencyNames>.Send(GlobalEventType.CURRENCY_UPDATED, currencyName);
        }

        /// <summary>
        /// Subtracts without checking the balance, so a balance can go below 0 unless TryUse or
        /// TryUseWithUI is called first.
        /// </summary>
        public void Use(CurrencyNames currencyName, int amount)
        {
            switch (currencyName)
            {
                case CurrencyNames.Gem:
                    m_gem -= amount;
                    break;

                case CurrencyNames.Rose:
                    m_rose -= amount;
                    break;

                case CurrencyNames.Coin:
                    m_coin -= amount;
                    break;

                case CurrencyNames.Chip:
                    m_chip -= amount;
                    break;

                case CurrencyNames.Cube:
                    m_cube -= amount;
                    break;

                default:
                    return;
            }

            GlobalEvent<CurrencyNames>.Send(GlobalEventType.CURRENCY_UPDATED, currencyName);
        }

        /// <summary>
        /// The only method that clamps: negative amounts store 0.
        /// </summary>
        public void Set(CurrencyNames currencyName, int amount)
        {
            switch (currencyName)
            {
                case CurrencyNames.Gem:
                    m_gem = (int)Mathf.Max(0, amount);
                    break;

                case CurrencyNames.Rose:
                    m_rose = (int)Mathf.Max(0, amount);
                    break;

                case CurrencyNames.Coin:
                    m_coin = (int)Mathf.Max(0, amount);
                    break;

                case CurrencyNames.Chip:
                    m_chip = (int)Mathf.Max(0, amount);
                    break;

                case CurrencyNames.Cube:
                    m_cube = (int)Mathf.Max(0, amount);
                    break;

                default:
                    return;
            }

            GlobalEvent<CurrencyNames>.Send(GlobalEventType.CURRENCY_UPDATED, currencyName);
        }

        public int Get(CurrencyNames currencyName)
        {
            switch (currencyName)
            {
                case CurrencyNames.Gem:
                    return m_gem;

                case CurrencyNames.Rose:
                    return m_rose;

                case CurrencyNames.Coin:
                    return m_coin;

                case CurrencyNames.Chip:
                    return m_chip;

                case CurrencyNames.Cube:
                    return m_cube;
            }

            return 0;
        }

        /// <summary>
        /// Converts a table TID to CurrencyNames; values with no matching case read as 0.
        /// </summary>
        public int Get(int currencyTID)
        {
            return Get(BitConvert.IntToEnum32<CurrencyNames>(currencyTID));
        }

        #region 인게임 데이터

        /// <summary>
        /// Resets only gem and rose; coin, chip and cube are kept.
        /// </summary>
        public void RemoveIngameData()
        {
            m_gem = 0;
            m_rose = 0;
        }

        #endregion !인게임 데이터

        public static GameDataCurrency CreateDefault()
        {
            GameDataCurrency currency = new GameDataCurrency();
            currency.m_gem = 0;
            currency.m_coin = 0;
            currency.m_rose = 0;
            currency.m_chip = 0;
            currency.m_cube = 0;

            return currency;
        }
    }
}
