/*
 * Holds one gacha row, keyed by Name, with a separate probability per grade. FindGachaDataClone
 * returns a shallow copy, which is complete because every field is a value.
 */
using System;

namespace ObmeRix.Data
{
    /// <summary>
    /// 등급 뽑기 확률 (0~1, 누적하지 않은 각 등급의 확률)
    /// </summary>
    [Serializable]
    public class GachaData : IData<int>
    {
        public int TID;
        public GachaNames Name;
        public float Normal;
        public float Rare;
        public float Epic;
        public float Legendary;
        public float Risk;
        public float Active;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public GachaData Clone()
        {
            return (GachaData)MemberwiseClone();
        }
    }
}
