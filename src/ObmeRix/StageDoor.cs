/*
 * A stage exit door that shows and reserves the stage-clear reward it offers. StageDoorManager
 * locks, unlocks or breaks it, and tells it which core or currency to show through its Index into
 * the shared candidate arrays. Operating it reserves the shown reward, drops the candidates and
 * locks input. Once the operate animation ends, it sends the command for the next stage or a bonus
 * stage. A broken door stays locked and ignores both unlocking and reward setup.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class StageDoor : MapObject
    {
        public int Index = 0;
        public XAnimator CoreAnimator;
        public XSpriteRenderer CurrencyRenderer;

        public CoreTypes CustomCoreType = CoreTypes.None;
        /// <summary>
        /// When set, SetBroken does nothing and the door stays usable.
        /// </summary>
        public bool BlockBloken = false;

        private CoreTypes _coreType = CoreTypes.None;
        private CurrencyNames _currencyName = CurrencyNames.None;

        /// <summary>
        /// Nothing here sets it back to false, so Unlock and every reward setter keep refusing a
        /// broken door.
        /// </summary>
        private bool _isBroken = false;
        private StageAsset _stageAsset = null;

        public void SetBroken()
        {
            // A broken door is locked with its core and currency displays hidden, and it refuses
            // Unlock from then on.
            if (!BlockBloken)
            {
                if (_animator != null)
                {
                    _animator.Destroy();
                }
                Lock();
                _isBroken = true;
            }
        }

        public override void Lock()
        {
            base.Lock();
            if (_sensor != null)
            {
                _sensor.Lock();
            }
            // Locking always hides both reward displays. They reappear only when the manager sets
            // the reward again.
            SetRendererCurrency(CurrencyNames.None);
            SetAnimatorCore(CoreTypes.None);
        }

        public override void Unlock()
        {
            // The sensor is not unlocked here. That happens in OnAnimatorUnlockStateExit, when the
            // unlock animation state ends.
            if (!_isBroken)
            {
                base.Unlock();

                GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_UPDATE, BattleMissions.LockedDoor);
            }
        }

        public override void Operate()
        {
            // The Character float is set before base.Operate, so it is already in place when
            // operating starts.
            UpdateCharacterParameterInAnimator();
            base.Operate();

            ResetRendererCurrency();
            ResetAnimatorCore();

            ReserveStageReward();
            UnregisterStageRewardCandidates();

            GameOption.LockCharacterInput();
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.LockedDoor);

            // The player renderer is turned off one frame later, not during this call.
            CoroutineNextFrame(DisablePlayerCharacterRenderer);
        }

        private void UpdateCharacterParameterInAnimator()
        {
            if (_animator != null)
            {
                // Only the last decimal digit of the TID reaches the animator; for example, TID
                // 1023 gives 3.
                int characterTID = GameApp.data.character.CurrentCharacterTID % 10;
                _animator.UpdateAnimatorFloat("Character", characterTID);
            }
        }

        public override void OnAnimatorUnlockStateExit()
        {
            base.OnAnimatorUnlockStateExit();
            if (_sensor != null)
            {
                _sensor.Unlock();
            }
        }

        public override void OnAnimatorOperateStateExit()
        {
            // While door stages remain uncleared, the door leads to the bonus stage. Otherwise the
            // stage asset chooses between the next stage and the bonus stage, and a missing asset
            // sends nothing.
            if (!GameApp.data.stage.CheckClearedAllDoorStage())
            {
                MoveToBonusStage();
                return;
            }

            StageAsset stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
            if (stageAsset != null)
            {
                if (stageAsset.CheckStageToDoor())
                {
                    MoveToNextStage();
                }
                else
                {
                    MoveToBonusStage();
                }
            }
        }

        private void MoveToBonusStage()
        {
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_BONUS_STAGE);
        }

        private void MoveToNextStage()
        {
            GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
        }

        #region Core Operate

        public void SetCoreTypes()
        {
            if (IsLocked || _isBroken)
            {
                return;
            }

            // CoreShowcase와 StageDoor 동시 사용
            if (GameApp.data.stageReward.CoreCandidates != null)
            {
                // Index picks this door's entry. With two candidates, a door at Index 2 keeps its
                // previous core and display.
                if (GameApp.data.stageReward.CoreCandidates.Length > Index)
                {
                    _coreType = GameApp.data.stageReward.CoreCandidates[Index];
                    SetAnimatorCore(_coreType);
                    SetRendererCurrency(CurrencyNames.None);
                }
            }
        }

        public void SetAllCoreTypes()
        {
            if (IsLocked || _isBroken)
            {
                return;
            }

            // CoreShowcase의 코어 랜덤
            _coreType = CoreTypes.Random;
            SetAnimatorCore(_coreType);
            SetRendererCurrency(CurrencyNames.None);
        }

        public void SetCurrencyName()
        {
            if (IsLocked || _isBroken)
            {
                return;
            }

            // StageDoor 전용 (스테이지 클리어 보상 선택)
            if (GameApp.data.stageReward.CurrencyCandidates != null)
            {
                if (GameApp.data.stageReward.CurrencyCandidates.Length > Index)
                {
                    _currencyName = GameApp.data.stageReward.CurrencyCandidates[Index];
                    SetAnimatorCore(CoreTypes.None);
                    // The currency display replaces the core display, but _coreType keeps any
                    // value set by SetCoreTypes.
                    SetRendererCurrency(_currencyName);
                }
            }
        }

        #endregion Core Operate

        #region Reserve

        private void ResetRendererCurrency()
        {
            if (CurrencyRenderer != null)
            {
                CurrencyRenderer.SetActive(false);
            }
        }

        private void SetRendererCurrency(CurrencyNames currencyName)
        {
            if (CurrencyRenderer != null)
            {
                // None hides the renderer. For any other currency the renderer is shown even if no
                // sprite name or sprite is found, and it keeps its previous sprite.
                if (currencyName == CurrencyNames.None)
                {
                    CurrencyRenderer.SetActive(false);
                }
                else
                {
                    CurrencyRenderer.SetActive(true);

                    string sourceName = SpriteEx.GetPixelCurrencyTextureName(currencyName);
                    if (!string.IsNullOrEmpty(sourceName))
                    {
                        Sprite sprite = ResourcesManager.LoadSprite(sourceName);
                        if (sprite != null)
                        {
                            CurrencyRenderer.SetSprite(sprite);
                        }
                    }
                }
            }
        }

        private void ResetAnimatorCore()
        {
            if (CoreAnimator != null)
            {
                CoreAnimator.SetActive(false);
            }
        }

        private void SetAnimatorCore(CoreTypes coreType)
        {
            if (CoreAnimator != null)
            {
                if (coreType == CoreTypes.None)
                {
                    CoreAnimator.SetActive(false);
                }
                else
                {
                    CoreAnimator.SetActive(true);
                    CoreAnimator.UpdateAnimatorFloat("CoreType", coreType.Enum32ToInt());
                }
            }
        }

        #endregion Reserve

        private void ReserveStageReward()
        {
            // Both fields are reserved. A door that got a core type and then a currency reserves
            // both, even though only the currency was shown.
            GameApp.data.stageReward.ReserveCoreType(_coreType);
            GameApp.data.stageReward.ReserveCurrency(_currencyName);
        }

        private void UnregisterStageRewardCandidates()
        {
            GameApp.data.stageReward.UnregisterCoreCandidates();
            GameApp.data.stageReward.UnregisterCurrencyCandidates();
        }

        private void DisablePlayerCharacterRenderer()
        {
            if (CharacterManager.playerCharacter != null)
            {
                CharacterManager.playerCharacter.DisableRenderer();
            }
        }
    }
}
