using System;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    [Serializable]
    public class ForceVelocityData : IData<int>
    {
        public int TID;
        public FVNames Name;
        public Vector2 ForceVelocity;
        public bool DirectionalFacing;
        public bool ReverseDirectionalFacing;
        public BuffNames Buff;
        public CharacterTrailNames Trail;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public ForceVelocityData Clone()
        {
            return (ForceVelocityData)MemberwiseClone();
        }
    }
}
