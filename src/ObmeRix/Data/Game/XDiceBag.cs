/*
 * XDice carries one Buff and one Debuff, each an XDiceBuff pairing a TID with a Level.
 */
namespace ObmeRix.Data.Game
{
    public struct XDice
    {
        public XDiceBuff Buff;
        public XDiceBuff Debuff;
    }

    public struct XDiceBuff
    {
        public int TID;
        public int Level;
    }
}
