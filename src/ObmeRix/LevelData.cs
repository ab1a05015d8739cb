/*
 * Tracks an entry's level against a cap; the two-argument constructor leaves MaxLevel at 0, so
 * CheckMax is true for any non-negative Level.
 */
namespace ObmeRix
{
    public class LevelData
    {
        public int TID;
        public int Type;
        public int Level;
        public int MaxLevel;

        public LevelData()
        { }

        public LevelData(int tid, int level)
        {
            TID = tid;
            Level = level;
        }

        public bool CheckMax()
        {
            return Level >= MaxLevel;
        }
    }
}
