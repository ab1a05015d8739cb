using System;

namespace ObmeRix.Data
{
    /// <summary>
    /// 드랍 오브젝트 스포너(DropObjectSpawner)가 떨어뜨리는 것. (몬스터, 보상 상자, 아이템 상자, 부서지는 오브젝트)
    /// </summary>
    [Serializable]
    public class DropObjectData : IData<int>
    {
        /// <summary>
        /// TID is the Name enum's int value, set in ParseData.
        /// </summary>
        public int TID;
        public DropObjectNames Name;

        // 화폐
        public CurrencyNames Currency;
        public int CurrencyCount;
        public int CurrencyValue;

        // 화폐가 아닌 물건 (회복 음식, 오브)
        public DropObjectTypes DropObjectType = DropObjectTypes.None;
        public int DropObjectCount;
        public int DropObjectValue;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public DropObjectData Clone()
        {
            // A shallow copy is enough because there are no reference fields.
            return (DropObjectData)MemberwiseClone();
        }
    }
}
