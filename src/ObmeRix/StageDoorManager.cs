/*
 * Coordinates the stage doors that are its children. Each door's Index is its child order, which
 * lines up with the reward candidate arrays. When a battle stage starts, it breaks doors if all
 * door stages are cleared. It then locks the doors, or, if the reward was already taken, unlocks
 * them and assigns rewards. Operating a core showcase or treasure box also unlocks the doors and
 * assigns rewards.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class StageDoorManager : XBehaviour
    {
        public StageDoor[] StageDoors;

        /// <summary>
        /// When set, every door shows a random core and no currency instead of its own candidates.
        /// </summary>
        public bool UseAllCores = false;

        private StageAsset _stageAsset;

        #region Auto

        public override void AutoGetComponents()
        {
            StageDoors = GetComponentsInChildren<StageDoor>();
        }

        public override void AutoSetting()
        {
            if (StageDoors != null)
            {
                for (int i = 0; i < StageDoors.Length; i++)
                {
                    StageDoors[i].Index = i;
                }
            }
        }

        #endregion Auto

        #region GlobalEvent

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.CORE_SHOWCASE_OPERATED, OnStageRewardOperated);
            GlobalEvent.Register(GlobalEventType.TREASUREBOX_OPERATED, OnStageRewardOperated);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATED, OnStageRewardOperated);
            GlobalEvent.Unregister(GlobalEventType.TREASUREBOX_OPERATED, OnStageRewardOperated);
        }

        #endregion GlobalEvent

        private void OnStageStarted()
        {
            _stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
            if (!_stageAsset.CheckIngameBattleStage())
            {
                return;
            }

            // Breaking happens before Unlock so broken doors stay locked. If the stage leads to a
            // door, every door after the first is broken and Index 0 stays usable; otherwise all
            // doors are broken.
            if (GameApp.data.stage.CheckClearedAllDoorStage())
            {
                // 문을 부수고 다음 스테이지로 갈 수 있을 때에는 두번째 문을 부순다.
                if (_stageAsset.CheckStageToDoor())
                {
                    SetBrokenSecondDoor();
                }
                else
                {
                    SetBrokenAllDoor();
                }
            }

            // 아직 보상을 받지 않았다면 Lock
            if (GameApp.data.progress.IsGetReward)
            {
                Unlock();
                StageDoorSetReward();
            }
            else
            {
                Lock();
            }
        }

        private void OnStageRewardOperated()
        {
            Unlock();
            StageDoorSetReward();
        }

        private void Lock()
        {
            for (int i = 0; i < StageDoors.Length; i++)
            {
                StageDoors[i].Lock();
            }
        }

        private void Unlock()
        {
            for (int i = 0; i < StageDoors.Length; i++)
            {
                StageDoors[i].Unlock();
            }
        }

        private void SetBrokenSecondDoor()
        {
            for (int i = 0; i < StageDoors.Length; i++)
            {
                // Index 0 is the only door spared; with three doors, doors 1 and 2 break.
                if (i != 0)
                {
                    StageDoors[i].SetBroken();
                }
            }
        }

        private void SetBrokenAllDoor()
        {
            for (int i = 0; i < StageDoors.Length; i++)
            {
                StageDoors[i].SetBroken();
            }
        }

        private void StageDoorSetReward()
        {
            // If reward types are missing, they are added for the chapter, shown, and the
            // candidates are set. If only the candidates are missing, only they are set. Otherwise
            // the existing candidates are reused.
            if (!GameApp.data.stageReward.CheckSettingRewardTypes())
            {
                GameApp.data.stageReward.AddRewardTypes(_stageAsset.Data.ChapterName);
                GameApp.data.stageReward.ShowRewardType();

                GameApp.data.stageReward.SetCandidates();
            }
            else if (!GameApp.data.stageReward.CheckSettingCandidates())
            {
                GameApp.data.stageReward.SetCandidates();
            }

            for (int i = 0; i < StageDoors.Length; i++)
            {
                // For each door, SetCoreTypes runs before SetCurrencyName, so the currency display
                // wins when both candidate arrays have an entry for that door. Locked or broken
                // doors ignore both calls.
                if (UseAllCores)
                {
                    StageDoors[i].SetAllCoreTypes();
                }
                else
                {
                    StageDoors[i].SetCoreTypes();
                    StageDoors[i].SetCurrencyName();
                }
            }
        }
    }
}
