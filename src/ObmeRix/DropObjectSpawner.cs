/*
 * Drops the rewards described by the drop data chosen by Name. Spawn reloads that data whenever
 * Name has changed since the last load. The currency total is scaled by the owning character's
 * bonus rate and then its fixed bonus is added, before being split into at most ten pickups.
 * Non-currency pickups are spawned exactly as the data gives them. Subclasses reuse SpawnCurrency
 * with their own totals.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 이름(DropObjectNames)의 드랍 데이터대로 화폐와 물건을 떨어뜨린다. (몬스터의 보상, 보상 상자, 아이템 상자, 부서지는 오브젝트)
    /// </summary>
    public class DropObjectSpawner : XBehaviour
    {
        public DropObjectNames Name;

        protected const int MAX_CURRENCY_DROP_COUNT = 10;   // 한 번에 떨어뜨리는 화폐 오브젝트의 최대 수

        private DropObjectData _dataDropObject;
        /// <summary>
        /// Records which Name the cached data belongs to, so changing Name at run time forces a
        /// reload.
        /// </summary>
        private DropObjectNames _loadedName = DropObjectNames.None;

        public override void LoadData()
        {
            _dataDropObject = JsonDataManager.FindDropObjectDataClone(Name);
            _loadedName = Name;
        }

        /// <summary>
        /// 드랍 데이터대로 떨어뜨린다. 화폐는 소유 캐릭터의 드랍량 스탯을 더한다.
        /// </summary>
        public void Spawn()
        {
            if (Name == DropObjectNames.None)
            {
                return;
            }

            if (_dataDropObject == null || _loadedName != Name)
            {
                LoadData();
            }

            // The nearest parent Character, whose stats supply the currency bonuses.
            Character owner = this.FindFirstParentCompnent<Character>();

            if (_dataDropObject.Currency != CurrencyNames.None)
            {
                // For example, 5 coins worth 3 with a 20% rate and a fixed bonus of 2: 15 * 1.2 =
                // 18, plus 2 gives 20. The rate is applied before the fixed bonus.
                int totalValue = _dataDropObject.CurrencyCount * _dataDropObject.CurrencyValue;
                float valueRate = DropObjectEx.GetAdditionalValueRate(_dataDropObject.Currency, owner);
                // Mathf.RoundToInt sends exact halves to the even integer, so 12.5 becomes 12.
                totalValue = Mathf.RoundToInt(totalValue * (1.0f + valueRate));
                totalValue += DropObjectEx.GetAdditionalFixedValue(_dataDropObject.Currency, owner);

                SpawnCurrency(_dataDropObject.Currency, totalValue);
            }

            if (_dataDropObject.DropObjectType != DropObjectTypes.None)
            {
                DropObjectEx.SpawnNotCurrency(_dataDropObject.DropObjectCount, _dataDropObject.DropObjectValue, _dataDropObject.DropObjectType, position);
            }
        }

        /// <summary>
        /// 화폐 totalValue 만큼을 최대 10개의 오브젝트로 나누어 떨어뜨리고, 나누고 남은 값은 바로 더한다.
        /// </summary>
        protected void SpawnCurrency(CurrencyNames currencyName, int totalValue)
        {
            // Above ten, the total is split evenly into ten pickups and the remainder is credited
            // at once; 47 gives ten pickups of 4 and adds 7 directly. At ten or less there is one
            // pickup per unit, and zero or a negative total drops nothing.
            if (totalValue > MAX_CURRENCY_DROP_COUNT)
            {
                int count = MAX_CURRENCY_DROP_COUNT;
                int value = totalValue / count;
                int remainder = totalValue - (value * count);

                DropObjectEx.SpawnCurrency(count, value, currencyName, position);

                if (remainder > 0)
                {
                    GameApp.data.currency.Add(currencyName, remainder);
                }
            }
            else if (totalValue > 0)
            {
                DropObjectEx.SpawnCurrency(totalValue, 1, currencyName, position);
            }
        }
    }
}
