/*
 * Holds one drone row keyed by its CharacterNames value; with no array fields, Clone's shallow
 * copy fully separates the copy from the table row.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class DroneData : IData<int>
    {
        public int TID;
        public CharacterNames Name;
        public int MaxLevel;
        public BuffNames Buff;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public DroneData Clone()
        {
            return (DroneData)MemberwiseClone();
        }
    }
}
