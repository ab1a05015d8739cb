/*
 * Can clear the in-game stage reward data when the scene starts, depending on a flag.
 */
using UnityEngine;

namespace ObmeRix
{
    public class StageRewardController : XBehaviour
    {
        /// <summary>
        /// When true, OnStart removes in-game stage reward data; otherwise ClearStageRewards runs
        /// only when called.
        /// </summary>
        public bool UseClearStageRewardsOnStart;

        protected override void OnStart()
        {
            base.OnStart();

            if (UseClearStageRewardsOnStart)
            {
                ClearStageRewards();
            }
        }

        public void ClearStageRewards()
        {
            GameApp.data.stageReward.RemoveIngameData();
        }
    }
}
