/*
 * Plain data: XCooking links a CookingTID to its CookingBuffs ids; XCookingBuff pairs a TID with a
 * Level.
 */
namespace ObmeRix.Data.Game
{
    public struct XCooking
    {
        public int CookingTID;
        public int[] CookingBuffs;
    }

    public struct XCookingBuff
    {
        public int TID;
        public int Level;
    }
}
