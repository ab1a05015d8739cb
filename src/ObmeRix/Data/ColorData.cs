/*
 * Holds one color effect row. ParseData keys it by Name and converts the Color_ text into Color,
 * and Clone needs only a shallow copy because no field is an array.
 */
using System;
using UnityEngine;

namespace ObmeRix.Data
{
    [Serializable]
    public class ColorData : IData<int>
    {
        public int TID;
        public ColorNames Name;
        public ColorTypes Type;
        public ColorTimes Times;
        public int Priority;
        public float Duration;
        public float Interval;
        public float RestTime;
        public float Intensity;
        public Color Color;

        // 로더에서 읽고 파싱하는 문자열 (RRGGBB)
        public string Color_;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
            // An empty or missing Color_ leaves Color at the value it already had.
            if (!string.IsNullOrEmpty(Color_))
            {
                Color = ColorEx.HexToColor(Color_);
            }
        }

        public ColorData Clone()
        {
            return (ColorData)MemberwiseClone();
        }
    }
}
