/*
 * Sets up and reveals the core showcases and treasure box that reward a battle stage. On stage
 * start, stages that are not in-game battle stages are left alone, and an already collected reward
 * despawns both. Otherwise the chapter's reward types are chosen and a reward is reserved if that
 * has not been done yet. With UseAllCores the first four showcases get fixed core types and the
 * box gets no currency; otherwise only the first showcase shows the reserved core and the box the
 * reserved currency. Rewards appear at once on boss-bound stages or when the battle has already
 * ended, and otherwise when BATTLE_ENDED arrives.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class StageRewardManager : XBehaviour
    {
        public CoreShowcase[] CoreShowcases;
        public TreasureBox TreasureBox;

        /// <summary>
        /// When true, the first four showcases get fixed core types and nothing spawns on stage
        /// start; spawning waits for BATTLE_ENDED.
        /// </summary>
        public bool UseAllCores;

        public override void AutoGetComponents()
        {
            CoreShowcases = GetComponentsInChildren<CoreShowcase>();
            TreasureBox = GetComponentInChildren<TreasureBox>();
        }

        public override void AutoSetting()
        {
            // Indexes follow the order of CoreShowcases, from 0 upward.
            AutoSetCoreShowcaseIndex();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Register(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
        }
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
            GlobalEvent.Unregister(GlobalEventType.BATTLE_ENDED, OnBattleEnded);
        }

        private void OnStageStarted()
        {
            StageAsset stageAsset = AssetManager.GetCurrentStageAsset();
            if (!stageAsset.CheckIngameBattleStage())
            {
                return;
            }

            if (GameApp.data.progress.IsGetReward)
            {
                DespawnCoreShowcases();
                DespawnTreasureBox();
                return;
            }

            // On the first visit this picks the chapter's reward types, shows them and reserves
            // one; a later start that has types but no reservation only reserves. The reservation
            // must happen before ReservedCoreType and ReservedCurrencyName are read below.
            if (!GameApp.data.stageReward.CheckSettingRewardTypes())
            {
                GameApp.data.stageReward.AddRewardTypes(stageAsset.Data.ChapterName);
                GameApp.data.stageReward.ShowRewardType();
                GameApp.data.stageReward.SetReserved();
            }
            else if (!GameApp.data.stageReward.CheckSettingReservedReward())
            {
                GameApp.data.stageReward.SetReserved();
            }

            if (UseAllCores)
            {
                SetAllCoreShowcases();

                SetTreasureBox(stageAsset.Data.StageName, CurrencyNames.None);
            }
            else
            {
                SetCoreShowcases(GameApp.data.stageReward.ReservedCoreType);
                SetTreasureBox(stageAsset.Data.StageName, GameApp.data.stageReward.ReservedCurrencyName);

                // Boss-bound stages show rewards at once; other stages show them now only when
                // progress says the battle has already ended, and otherwise wait for
                // OnBattleEnded.
                if (stageAsset.Data.IsStageToBoss)
                {
                    SpawnCoreShowcases();
                    SpawnTreasureBox();
                }
                else
                {
                    if (GameApp.data.progress.IsBattleEnd)
                    {
                        SpawnCoreShowcases();
                        SpawnTreasureBox();
                    }
                }
            }
        }

        private void OnBattleEnded()
        {
            SpawnCoreShowcases();
            SpawnTreasureBox();
        }

        private void AutoSetCoreShowcaseIndex()
        {
            if (CoreShowcases != null)
            {
                for (int i = 0; i < CoreShowcases.Length; i++)
                {
                    CoreShowcases[i].Index = i;
                }
            }
        }

        private void SetAllCoreShowcases()
        {
            if (CoreShowcases != null)
            {
                // Showcase i gets coreTypes[i]; with more than four showcases, the extra ones keep
                // their current type.
                var coreTypes = new CoreTypes[]
                {
                    CoreTypes.Electric,
                    CoreTypes.Ignition,
                    CoreTypes.Frozen,
                    CoreTypes.Toughness
                };

                for (int i = 0; i < CoreShowcases.Length; i++)
                {
                    if (CoreShowcases[i] != null)
                    {
                        if (coreTypes.Length > i)
                        {
                            CoreShowcases[i].SetCoreType(coreTypes[i]);
                        }
                    }
                }
            }
        }

        private void SetCoreShowcases(CoreTypes coreType)
        {
            if (CoreShowcases != null)
            {
                for (int i = 0; i < CoreShowcases.Length; i++)
                {
                    if (CoreShowcases[i] != null)
                    {
                        // Only index 0 shows the reserved core; the others are reset and removed.
                        if (i == 0)
                        {
                            CoreShowcases[i].SetCoreType(coreType);
                        }
                        else
                        {
                            CoreShowcases[i].ResetCoreType();
                            CoreShowcases[i].Despawn();
                        }
                    }
                }
            }
        }

        private void SpawnCoreShowcases()
        {
            for (int i = 0; i < CoreShowcases.Length; i++)
            {
                // Only showcases with a core type other than None are spawned.
                if (CoreShowcases[i].CoreType != CoreTypes.None)
                {
                    CoreShowcases[i].Spawn();
                }
            }
        }

        private void DespawnCoreShowcases()
        {
            if (CoreShowcases != null)
            {
                for (int i = 0; i < CoreShowcases.Length; i++)
                {
                    CoreShowcases[i].Despawn();
                }
            }
        }

        private void SetTreasureBox(StageNames stageName, CurrencyNames currencyName)
        {
            if (TreasureBox != null)
            {
                TreasureBox.SetCandidates(stageName);
                TreasureBox.SetTreasureCurrency(currencyName);
                // A box that TrySpawn rejects is despawned now, and SpawnTreasureBox asks TrySpawn
                // again before it shows the box.
                if (!TreasureBox.TrySpawn())
                {
                    TreasureBox.Despawn();
                }
            }
        }

        private void DespawnTreasureBox()
        {
            if (TreasureBox != null)
            {
                TreasureBox.Despawn();
            }
        }

        private void SpawnTreasureBox()
        {
            if (TreasureBox != null)
            {
                if (TreasureBox.TrySpawn())
                {
                    TreasureBox.Spawn();
                }
            }
        }
    }
}
