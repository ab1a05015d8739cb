/*
 * Stage asset holding how many door stages must be cleared, default 2; its pickers ignore their
 * arguments and return StageRewardTypes.None or a one-element array holding zero.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "DesignatedStageAsset", menuName = "ObmeRix/Stage/DesignatedStageAsset", order = 2)]
    public class DesignatedStageAsset : ScriptableObject
    {
        public int NumberOfDoorStageMustCleared = 2;

        public StageRewardTypes PickDoorStageRewardType()
        {
            return StageRewardTypes.None;
        }

        public int[] PickDoorStageCoreRewards(int rewardCount)
        {
            return new int[1];
        }

        public int[] PickDoorStageCurrencyRewards(int rewardCount)
        {
            return new int[1];
        }
    }
}
