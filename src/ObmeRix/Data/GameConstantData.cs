/*
 * Holds one named numeric constant. FindGameConstantValue reads Value directly and returns 0 when
 * the name is missing.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class GameConstantData : IData<int>
    {
        public int TID;
        public GameConstantNames Name;
        public float Value;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }
    }
}
