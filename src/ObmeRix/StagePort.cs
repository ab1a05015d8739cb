/*
 * A stage port map object that the player operates to start the stage's battle, and that tracks a
 * currency collection goal. It registers itself as GameApp.port at init. Unlocking readies the
 * battle. Operating waits for the operate effect to finish before sending the port-operated
 * events, and may start a hostile spawner. The battle-ended event marks it operated and activates
 * its nova. Collected currency is counted toward a maximum shown on an assigned HUD, and is
 * spawned as drops on the reward animation event.
 */
using System.Collections;
using ObmeRix.Data;
using ObmeRix.ProCamera;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class StagePort : MapObject
    {
        public float UnlockAnotherMapObjectDelayTime;
        public DropObjectSpawnerFromPort CollectSpawner;
        public CharacterSpawnerInRoom HostilePortSpawner;
        public StageNova Nova;

        /// <summary>
        /// Optional HUD. Every refresh checks it for null, so collection can be tracked before one
        /// is assigned.
        /// </summary>
        private HUDStagePort m_HUD;

        private CurrencyNames m_collectCurrency;
        private int _collectMaxCount;
        private int _collectCount;

        #region Auto

        public override void AutoGetComponents()
        {
            CollectSpawner = GetComponentInChildren<DropObjectSpawnerFromPort>();
            HostilePortSpawner = GetComponentInChildren<CharacterSpawnerInRoom>();
            Nova = GetComponentInChildren<StageNova>();
        }

        #endregion Auto

        #region XBehaviour

        protected override void OnInit()
        {
            base.OnInit();

            // Each port that initializes overwrites this global reference, so the last one wins.
            GameApp.port = this;
        }

        #endregion XBehaviour

        #region GlobalEvent

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.BATTLE_ENDED, OnBattleRoomCleared);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.BATTLE_ENDED, OnBattleRoomCleared);
        }

        #endregion GlobalEvent

        public void PlayLockAnimation()
        {
            if (_animator != null)
            {
                _animator.Lock();
            }
        }

        public override void Unlock()
        {
            base.Unlock();
            GameApp.data.progress.OnReadyBattle();

            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_UPDATE, BattleMissions.OperatePort);
        }

        public override bool TryOperate(Character character)
        {
            // A locked port shows a warning text above the player, if there is one with a text
            // manager, and refuses. An operated port refuses without any message.
            if (IsLocked)
            {
                if (CharacterManager.playerCharacter != null)
                {
                    if (CharacterManager.playerCharacter.floatyTextManager != null)
                    {
                        CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyWarningText(WarningTypes.StageportLocked);
                    }
                }
                return false;
            }

            if (IsOperated)
            {
                return false;
            }

            return true;
        }

        public override void Operate()
        {
            base.Operate();

            StartSendGlobalEventOperatePort();
            SpawnHostilePort();
        }

        public void ForceOperated()
        {
            // Marks the port operated without running Operate, so no operate events are sent and
            // no hostile spawner starts.
            _isOperated = true;
            Operated();
        }

        public override void Rollback()
        {
            base.Rollback();

            // Undoing an operate stops its sound and shows the failure text on the HUD.
            DespawnOperateSFX();
            ShowHUDFailedText();
        }

        public override void OnAnimationRewardEvent()
        {
            StartHitEffect();
            SpawnCollectCurrency();
            RefreshHUDCollectCount();
        }

        #region HUD

        public void SetStagePortHUD(HUDStagePort hud)
        {
            m_HUD = hud;

            RefreshHUDCollectCount();
        }

        public void AddCollectCount(CurrencyNames currency, int addCount)
        {
            // Counts only the currency set by SetCollect; other currencies are ignored.
            if (m_collectCurrency != currency)
            {
                return;
            }
            _collectCount += addCount;

            StartHitEffect();
            RefreshHUDCollectCount();
        }

        public void SetCollect(CurrencyNames currency, int maxCount)
        {
            m_collectCurrency = currency;
            _collectMaxCount = maxCount;

            RefreshHUDCollectCount();
            RefreshHUDCollectCurrency();
        }

        public void HalfCollect()
        {
            // Halves using Unity rounding, which sends exact halves to the even number: 7 becomes
            // 4 and 5 becomes 2.
            _collectCount = Mathf.RoundToInt(_collectCount * 0.5f);

            RefreshHUDCollectCount();
        }

        public void SpawnCollectCurrency()
        {
            if (CollectSpawner != null)
            {
                // The whole count is dropped at once and reset to zero. Without a spawner the
                // count is kept.
                CollectSpawner.Spawn(Currency, _collectCount);
                _collectCount = 0;
            }
        }

        public bool TryCompleteCollect()
        {
            // A maximum of 0, as it is before SetCollect runs, counts as complete at once.
            return _collectCount >= _collectMaxCount;
        }

        public void SetCollectLastTime(float lastTime)
        {
            // The mission text gets whole seconds rounded up; 4.2 becomes 5.
            int[] arguments = new[] { Mathf.CeilToInt(lastTime) };
            GlobalEvent<BattleMissions, int[]>.Send(GlobalEventType.UI_MISSION_UPDATE_WITH_ARGUMENTS, BattleMissions.Collect, arguments);

            // HUD
            if (m_HUD != null)
            {
                // A time of about zero hides the HUD timer instead of showing 0.
                if (Mathf.Approximately(lastTime, 0.0f))
                {
                    m_HUD.HideCollectLastTimeBackground();
                    m_HUD.ResetCollectLastTime();
                }
                else
                {
                    m_HUD.SetCollectLastTime(lastTime);
                    m_HUD.ShowCollectLastTimeBackground();
                }
            }
        }

        #endregion HUD

        private void RefreshHUDCollectCount()
        {
            if (m_HUD != null)
            {
                m_HUD.SetCollectCount(_collectCount, _collectMaxCount);
            }
        }

        private void RefreshHUDCollectCurrency()
        {
            if (m_HUD != null)
            {
                m_HUD.SetCollectCurrency(m_collectCurrency);
            }
        }

        private void ShowHUDFailedText()
        {
            if (m_HUD != null)
            {
                m_HUD.ShowFailedText();
            }
        }

        #region GlobalEvent Method

        protected void OnBattleRoomCleared()
        {
            // Ending the battle marks the port operated, fires the nova against the remaining
            // monsters and projectiles, and removes the progress bar.
            Operated();
            ActivateNova();
            DespawnProgressBar();
        }

        public void OnStageRewardOperatedExtern()
        {
            // The port turns into a teleporter and unlocks its linked map object after a delay
            // only when every door stage is cleared and the stage leads to neither a door nor the
            // boss.
            if (!GameApp.data.stage.CheckClearedAllDoorStage())
            {
                return;
            }

            StageAsset stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
            if (!stageAsset.CheckStageToDoor() && !stageAsset.CheckStageToBoss())
            {
                SpawnTeleporter();
                StartUnlockAnotherMapObject();
            }
        }

        #endregion GlobalEvent Method

        #region Unlock Another MapObject

        public void StartUnlockAnotherMapObject()
        {
            StartXCoroutine(ProcessUnlockAnotherMapObject());
        }

        private void StartSendGlobalEventOperatePort()
        {
            StartXCoroutine(ProcessSendGlobalEventOperatePort());
        }

        private IEnumerator ProcessSendGlobalEventOperatePort()
        {
            // 이펙트 기다린다
            if (_operateVFX != null && !Mathf.Approximately(0.0f, _operateVFX.Duration))
            { yield return new WaitForSeconds(_operateVFX.Duration); }

            // Events go out only after the operate effect's duration. They go out at once if there
            // is no effect or its duration is zero.
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.OperatePort);
            GlobalEvent.Send(GlobalEventType.STAGE_PORT_OPERATE);
        }

        #endregion Unlock Another MapObject

        #region Teleport

        public void SpawnTeleporter()
        {
            if (_animator != null)
            {
                _animator.Play("TeleporterSpawn");
            }
        }

        public void UnlockAnotherMapObject()
        {
            if (_anotherMapObject != null)
            {
                _anotherMapObject.Unlock();
            }
        }

        #endregion Teleport

        private void StartRewardCinematic()
        {
            if (_anotherMapObject == null)
            {
                return;
            }

            // The tutorial entry is recorded before the cinematic, so the cinematic plays only the
            // first time.
            if (!GameApp.data.tutorial.CheckCompleted(TutorialNames.OperateTeleporter))
            {
                GameApp.data.tutorial.Add(TutorialNames.OperateTeleporter);
                XMainCamera.Instance.PlayRewardCinematic(_anotherMapObject.transform);
            }
        }

        private IEnumerator ProcessUnlockAnotherMapObject()
        {
            // UnlockAnotherMapObjectDelayTime separates the teleporter animation from the unlock.
            // If the linked object is missing, the unlock does nothing.
            yield return new WaitForSeconds(UnlockAnotherMapObjectDelayTime);
            UnlockAnotherMapObject();
        }

        #region VFX

        private void StartHitEffect()
        {
            if (_renderer != null)
            {
                // A short 0.1 second hit flash, used when currency is added or collected.
                _renderer.StartHitEffect(0.1f);
            }
        }

        private void ActivateNova()
        {
            if (Nova != null)
            {
                Nova.Activate();
            }
        }

        #endregion VFX

        private void SpawnHostilePort()
        {
            // The hostile spawner starts only when the stage has the HostilePort risk trait.
            if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.HostilePort))
            {
                if (HostilePortSpawner != null)
                {
                    HostilePortSpawner.StartSpawn();
                }
            }
        }
    }
}
