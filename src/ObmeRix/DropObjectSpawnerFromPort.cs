/*
 * Drops currency collected by a stage port through the shared ten-pickup split, without the drop
 * data or owner bonuses used by the base Spawn.
 */
namespace ObmeRix
{
    /// <summary>
    /// 스테이지 포트가 모은 화폐를 떨어뜨린다.
    /// </summary>
    public class DropObjectSpawnerFromPort : DropObjectSpawner
    {
        /// <summary>
        /// count is the total currency value, not the number of pickups.
        /// </summary>
        public void Spawn(CurrencyNames currencyName, int count)
        {
            if (currencyName == CurrencyNames.None)
            {
                return;
            }

            SpawnCurrency(currencyName, count);
        }
    }
}
