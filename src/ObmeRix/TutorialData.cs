/*
 * One tutorial table row whose integer key, TID, is recomputed from the Name enum in ParseData, so
 * the key follows Name only once ParseData has run.
 */
using System;
using ObmeRix.Data;

namespace ObmeRix
{
    [Serializable]
    public class TutorialData : IData<int>
    {
        public int TID;
        public TutorialNames Name;
        public string NameKr;
        public bool IsPrologue;                         // 프롤로그 튜토리얼
        public bool PerCharacter;                       // 캐릭터별로 진행하는 튜토리얼

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public TutorialData Clone()
        {
            return (TutorialData)MemberwiseClone();
        }
    }
}
