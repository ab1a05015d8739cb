/*
 * One trade entry: InputCount of the Input currency for OutputCount of the Output currency.
 */
namespace ObmeRix
{
    [System.Serializable]
    public class TradeItem
    {
        public CurrencyNames Input;
        public int InputCount;

        public CurrencyNames Output;
        public int OutputCount;
    }
}
