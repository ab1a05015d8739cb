/*
 * Keyed data contract: GetKey returns an instance's TKey, and ParseData takes no arguments and
 * returns nothing.
 */
namespace ObmeRix.Data
{
#pragma warning disable S2326
	public interface IData<TKey>
#pragma warning restore S2326
	{
		TKey GetKey();

		void ParseData();
	}
}
