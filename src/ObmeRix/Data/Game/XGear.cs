/*
 * Serializable pair of a gear TID and its level.
 */
namespace ObmeRix.Data.Game
{
    [System.Serializable]
    public class XGear
    {
        public int TID;
        public int Level;
    }
}
