/*
 * Stores one owned core for saving as three plain integers. The enum name and the core type are
 * worked out on demand. The type comes from looking up cloned core data by TID on each call, so
 * only TID, grade and level are kept.
 */
namespace ObmeRix.Data
{
    /// <summary>
    /// 보유 코어 (저장 데이터)
    /// </summary>
    [System.Serializable]
    public class XCore
    {
        public int TID;
        public int Grade;
        public int Level;

        public CoreNames Name
        {
            get { return BitConvert.IntToEnum32<CoreNames>(TID); }
        }

        public XCore(int tid, int grade, int level)
        {
            TID = tid;
            Grade = grade;
            Level = level;
        }

        /// <summary>
        /// 코어 데이터의 코어 종류
        /// </summary>
        public CoreTypes GetCoreType()
        {
            // When no core data matches the TID, the result is None, and GetCoreTypeTID converts
            // that None as well.
            CoreData data = JsonDataManager.FindCoreDataClone(TID);
            if (data == null)
            {
                return CoreTypes.None;
            }
            return data.Type;
        }

        public int GetCoreTypeTID()
        {
            return BitConvert.Enum32ToInt(GetCoreType());
        }

        public XCore Clone()
        {
            return new XCore(TID, Grade, Level);
        }
    }
}
