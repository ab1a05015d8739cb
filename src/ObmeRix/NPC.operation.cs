/*
 * Operation, payment, exclamation and interaction prompts, and camera handling for NPC. TryOperate
 * gates on the locked, operated and waiting flags. Operate plays the animator, charges currency,
 * marks the NPC operated unless IsUnlimitedOperation is set, records an affinity quest value and
 * starts the wait timer. Operated later fires the animator and callback and moves the object to
 * layer 0. Payment goes through PriceTag when one is assigned, otherwise through the Currency and
 * Price fields. Exclamation and prompts depend on tutorial and affinity state, and ActivateProcess
 * and DeactiveProcess pair camera follow, zoom and an appear or disappear cinematic around a talk.
 */
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.UI;
using ObmeRix.ProCamera;

namespace ObmeRix
{
    public partial class NPC : XBehaviour
    {
        /// <summary>
        /// All three flags must be clear; subclass overrides add their own rules before calling
        /// this.
        /// </summary>
        public virtual bool TryOperate()
        {
            if (isLocked)
            {
                return false;
            }

            if (isOperated)
            {
                return false;
            }

            if (isWaiting)
            {
                return false;
            }

            return true;
        }

        public virtual void Operate()
        {
            if (Animator != null)
            {
                Animator.Operate();
            }

            // Charges through UseCurrency; affordability is checked separately, with UI, by
            // TryUseCurrencyWithUI.
            UseCurrency();

            // With unlimited operation isOperated stays false, so TryOperate can pass again once
            // any wait is over.
            if (IsUnlimitedOperation == false)
            {
                isOperated = true;
            }

            operationCount++;
            // Stores the current Affinity as the quest value for this TID; TrySpawnExclamation and
            // TryDespawnExclamation compare that value with the live affinity.
            GameApp.data.affinity.SetAffinityQuest(TID, Affinity);
            StartWaitingOnOperated();
        }

        public virtual void Operated()
        {
            // Does nothing unless isOperated is set, so an unlimited NPC never fires
            // OnOperatedCallback here.
            if (isOperated)
            {
                if (Animator != null)
                {
                    Animator.Operated();
                }

                if (OnOperatedCallback != null)
                {
                    OnOperatedCallback.Invoke();
                }

                // Moves the object off the layer assigned in OnInit to layer 0.
                gameObject.layer = 0;
            }
        }

        public void RegisterOperatedEvent(UnityAction callback)
        {
            OnOperatedCallback.AddListener(callback);
        }

        private void StartWaitingOnOperated()
        {
            // A zero wait time leaves isWaiting false and starts no timer.
            if (WaitTimeOnOperated.IsZero() == false)
            {
                // Stopping the running timer first means a second operation restarts the full wait
                // instead of being cleared early by the first timer.
                StopXCoroutine(ref _waitingCoroutine);
                isWaiting = true;
                _waitingCoroutine = CoroutineNextTimer(WaitTimeOnOperated, () =>
                {
                    isWaiting = false;
                    _waitingCoroutine = null;
                });
            }
        }

        public virtual void Lock()
        {
            isLocked = true;

            if (Animator != null)
            {
                Animator.Lock();
            }
        }

        public virtual void Unlock()
        {
            isLocked = false;

            if (Animator != null)
            {
                Animator.Unlock();
            }
        }

        public bool TryUseCurrencyWithUI()
        {
            if (PriceTag != null)
            {
                // A PriceTag takes over the check completely, and the Currency field is not
                // consulted.
                return PriceTag.TryUseWithUI();
            }

            if (Currency != CurrencyNames.None)
            {
                // If paying fails, the sensor's price interaction is pressed and false is
                // returned.
                if (GameApp.data.currency.TryUseWithUI(Currency, GetPrice()) == false)
                {
                    if (Sensor != null)
                    {
                        Sensor.PressPriceInteraction();
                    }
                    return false;
                }
            }

            // Also true when there is no PriceTag and Currency is None, so free NPCs always pass.
            return true;
        }

        protected virtual int GetPrice()
        {
            if (PriceTag != null)
            {
                return PriceTag.GetPrice();
            }

            return Price;
        }

        protected void UseCurrency()
        {
            // With a PriceTag, the tag pays, levels up and refreshes its prompt, and Currency is
            // ignored.
            if (PriceTag != null)
            {
                PriceTag.PayPrice();
                PriceTag.LevelUp();
                PriceTag.RefreshPriceInteraction();
                return;
            }

            if (Currency != CurrencyNames.None)
            {
                // A price of zero or below charges nothing.
                if (GetPrice() > 0)
                {
                    GameApp.data.currency.Use(Currency, GetPrice());
                }
            }
        }

        protected virtual bool TrySpawnExclamation()
        {
            if (UseExclamation == false)
            {
                return false;
            }

            // After the tutorial, an NPC with a named tutorial never shows it; one without a
            // tutorial shows it only while quest affinity is not above current affinity and
            // AffinityCondition is met. Before the tutorial, only the appearance condition
            // decides.
            if (CheckCompleteTutorial())
            {
                if (TutorialName != TutorialNames.None)
                {
                    return false;
                }

                int myAffinity = GameApp.data.affinity.FindAffinity(TID);
                int questAffinity = GameApp.data.affinity.FindAffinityQuest(TID);
                if (questAffinity > myAffinity)
                {
                    return false;
                }

                // 호감도 조건
                if (!CheckAffinityCondition())
                    return false;
            }
            else
            {
                if (CheckAppearenceCondition() == false)
                {
                    return false;
                }
            }

            return true;
        }

        protected virtual void SpawnExclamation()
        {
            // An inactive NPC spawns no exclamation, so a later Spawn or player spawn has to
            // retry.
            if (ActiveSelf == false)
            {
                return;
            }

            if (exclamation != null)
            {
                return;
            }

            if (ExclamationPoint != null)
            {
                exclamation = ResourcesManager.SpawnUIExclamation(ExclamationPoint);
            }
            else
            {
                exclamation = ResourcesManager.SpawnUIExclamation(transform);
            }
        }

        /// <summary>
        /// True means the exclamation may go: exclamations are disabled, quest affinity is above
        /// current affinity, or AffinityCondition is met.
        /// </summary>
        protected bool TryDespawnExclamation()
        {
            if (UseExclamation == false)
            {
                return true;
            }

            int myAffinity = GameApp.data.affinity.FindAffinity(TID);
            int questAffinity = GameApp.data.affinity.FindAffinityQuest(TID);
            if (questAffinity > myAffinity)
            {
                return true;
            }

            // 호감도 조건
            if (CheckAffinityCondition())
                return true;

            return false;
        }

        protected virtual void DespawnExclamation()
        {
            if (exclamation != null)
            {
                exclamation.Despawn();
                exclamation = null;
            }
        }

        protected virtual void SetInteractionText(string title)
        {
            if (Sensor != null)
            {
                Sensor.SetInteractionTextStringKey(title);
            }
        }

        protected virtual void RefreshInteractionText()
        {
        }

        public virtual bool TrySpawnInteraction()
        {
            // An optional extra tutorial gate that is checked before the NPC's own tutorial.
            if (TutorialConditionForOperate != TutorialNames.None)
            {
                if (CheckCompleteTutorial(TutorialConditionForOperate) == false)
                {
                    return false;
                }
            }

            return CheckCompleteTutorial();
        }

        protected virtual void SpawnInteraction()
        {
            if (Sensor != null)
            {
                Sensor.SpawnInteraction();
            }
        }

        protected virtual void DespawnInteraction()
        {
            if (Sensor != null)
            {
                Sensor.DespawnInteraction();
            }
        }

        public virtual bool TrySpawnTalkInteraction()
        {
            return TryTalk();
        }

        protected virtual void SpawnTalkInteraction()
        {
            if (Sensor != null)
            {
                Sensor.SpawnTalkInteraction();
            }
        }

        protected virtual void DespawnTalkInteraction()
        {
            if (Sensor != null)
            {
                Sensor.DespawnTalkInteraction();
            }
        }

        protected virtual void SetTalkInteractionTitle()
        {
        }

        public virtual bool TrySpawnPriceInteraction()
        {
            if (Currency == CurrencyNames.None)
            {
                return false;
            }

            // Example: Currency set but GetPrice returning 0 gives false, so no price prompt
            // appears.
            if (GetPrice() == 0)
            {
                return false;
            }

            return true;
        }

        protected virtual void SpawnPriceInteraction()
        {
            // With a PriceTag the tag decides and prices the prompt; only without one does the
            // sensor use Currency and GetPrice.
            if (PriceTag != null)
            {
                if (PriceTag.TrySpawnPriceInteraction())
                {
                    PriceTag.SpawnPriceInteraction();
                }
            }
            else if (Sensor != null)
            {
                if (Sensor.TrySpawnPriceInteraction())
                {
                    Sensor.SpawnPriceInteraction(Currency, GetPrice());
                }
            }
        }

        protected virtual void DespawnPriceInteraction()
        {
            if (Sensor != null)
            {
                Sensor.DespawnPriceInteraction();
            }
        }

        protected void ActivateProcess()
        {
            if (CameraFollow != null)
            {
                CameraFollow.Activate();
            }

            if (CameraZoom != null)
            {
                CameraZoom.Activate();
            }

            // BlockCinematic skips only the cinematic; camera follow and zoom still activate.
            if (BlockCinematic == false)
            {
                var cinematic = CinematicInfo.AppearCinematic();
                StartCinematic(cinematic);
            }
        }

        protected void DeactiveProcess()
        {
            if (CameraFollow != null)
            {
                CameraFollow.Deactivate();
            }

            if (CameraZoom != null)
            {
                CameraZoom.Deactivate();
            }

            if (BlockCinematic == false)
            {
                var cinematic = CinematicInfo.DisappearCinematic();
                StartCinematic(cinematic);
            }
        }

        private void StartCinematic(CinematicInfo cinematic)
        {
            // Running cinematics are stopped first, so an appear and a disappear cinematic never
            // run together.
            ObmeRix.ProCamera.XMainCamera.Instance.StopCinematics();
            ObmeRix.ProCamera.XMainCamera.Instance.PlayCinematic(cinematic);
        }
    }

    public partial class NPC : XBehaviour
    {
        /// <summary>
        /// Empty hook; subclasses that store GamePrefs keys delete them here.
        /// </summary>
        public virtual void UnregisterGamePref()
        {
        }

        /// <summary>
        /// Only locks input; OnFollowPlayerPoint must be called later to unlock it.
        /// </summary>
        public void FollowPlayerPoint()
        {
            GameOption.LockCharacterInput();
        }

        public virtual void OnFollowPlayerPoint()
        {
            GameOption.UnlockCharacterInput();
        }
    }
}
