/*
 * Reward chest whose drop is chosen from stage-specific candidates indexed by currency. On start
 * it despawns if the reward was already taken; if the battle has not ended it keeps its sensor off
 * until Spawn turns it on. Operating cancels the pending stage-reward currency and advances the
 * reward type. The drop itself is spawned at the animation's operate event. Despawn marks the box
 * so TrySpawn refuses afterwards.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>보상 상자</summary>
    public class TreasureBox : MapObject
    {
        public DropObjectSpawner Spawner;
        public DropObjectNames[] Candidates;

        public bool IsDespawned;

        public override void AutoGetComponents()
        {
            Spawner = GetComponentInChildren<DropObjectSpawner>();
        }

        public override void AutoSetting()
        {
            var stageSystem = this.FindFirstParentCompnent<StageSystem>();
            if (stageSystem != null)
            {
                // Candidates are filled from the enclosing StageSystem's stage; without one they
                // are left unchanged.
                SetCandidates(stageSystem.StageName);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (GameApp.data.progress.IsGetReward)
            {
                Despawn();
                return;
            }

            if (!GameApp.data.progress.IsBattleEnd)
            {
                // The sensor stays off during battle; Spawn re-enables it.
                DeactiveSensor();
            }
        }

        public void SetCandidates(StageNames stageName)
        {
            Candidates = DropObjectEx.ConvertDropObject(stageName);
            if (Candidates == null)
            {
                // Null candidates are only logged; SetTreasureCurrency still depends on them.
                Log.Error("{0}, 재화 보상 상자의 후보가 설정되지않았습니다.",
                    stageName.ToLogString());
            }
        }

        public void SetTreasureCurrency(CurrencyNames currencyName)
        {
            if (currencyName != CurrencyNames.None)
            {
                // Currency value n maps to Candidates[n - 1]. For value 3, index 2 is used, which
                // requires Length > 2; None is skipped.
                int type = currencyName.Enum32ToInt();
                if (Candidates.Length > type - 1)
                {
                    Spawner.Name = Candidates[type - 1];
                    // LoadData is called after the name change so the spawner picks up the new
                    // drop.
                    Spawner.LoadData();
                }
            }
        }

        public bool TrySpawn()
        {
            if (IsDespawned)
            {
                return false;
            }

            if (Spawner == null)
            {
                return false;
            }

            // A spawner with no drop name set cannot spawn, so TrySpawn returns false.
            if (Spawner.Name == DropObjectNames.None)
            {
                return false;
            }

            return true;
        }

        public override void Spawn()
        {
            base.Spawn();

            ActiveSensor();
        }

        public override void Despawn()
        {
            base.Despawn();

            // Set after base.Despawn; once set, TrySpawn always returns false for this instance.
            IsDespawned = true;
        }

        public override void Operate()
        {
            base.Operate();

            // Stage reward bookkeeping advances at operate time, before the animation delivers the
            // drop.
            GameApp.data.stageReward.CancelCurrency();
            GameApp.data.stageReward.NextRewardType();
        }

        public override void OnAnimationOperateEvent()
        {
            base.OnAnimationOperateEvent();

            // Drops appear at the animation's operate event, not when Operate is called.
            if (Spawner != null)
            {
                Spawner.Spawn();
            }

            GlobalEvent.Send(GlobalEventType.TREASUREBOX_OPERATED);

            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.Reward);
        }
    }
}
