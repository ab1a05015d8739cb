/*
 * Chapter definition asset holding a ChapterNames key, whose integer form is the TID, the number
 * of stages and the number of stages that give currency rewards.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "ChapterAsset", menuName = "ObmeRix/ChapterAsset", order = 1)]
    public class ChapterAsset : ScriptableObject
    {
        public int TID
        {
            get
            {
                return Name.Enum32ToInt();
            }
        }

        public ChapterNames Name;

        public int StageCount;
        public int CurrencyRewardStageCount;
    }
}
