/*
 * Drives a cooking-seller NPC whose dialog shows dishes, prices and affinity, with the stock held
 * in the shared cooking data. Any stage move clears the picked and purchased dishes in that data.
 * Operate opens the dialog, and OnPrevOpenDialog fills it in before it shows. The close result
 * decides whether the NPC can be used again, and everything is blocked once the cooking data
 * reports sold out.
 */
using Lean.Pool;
using UnityEngine;
using Doozy.Engine.UI;
using DG.Tweening;
using ObmeRix.UI;

namespace ObmeRix
{
    public class UncleMax : NPC
    {
        /// <summary>
        /// Base price handed to the dialog together with AdditionalPrice; the dialog decides how
        /// the two combine.
        /// </summary>
        public int DefaultPrice = 50;

        // 추가 가격
        public int AdditionalPrice = 50;

        #region Property
        public override DialogNames DialogName => DialogNames.UncleMaxCooking;
        #endregion

        //-------------------------------------------------------------
        //  Signal
        //-------------------------------------------------------------

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // All four stage-change events clear the cooking data; the int overload ignores the
            // stage id.
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnCustomStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnCustomStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnCustomStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnCustomStageMoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnCustomStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnCustomStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnCustomStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnCustomStageMoved);
        }

        protected void OnCustomStageMoved(int customStageTID)
        {
            GameApp.data.cooking.UnregisterPickedCooking();
            GameApp.data.cooking.UnregisterPurchasedCooking();
        }

        protected void OnCustomStageMoved()
        {
            GameApp.data.cooking.UnregisterPickedCooking();
            GameApp.data.cooking.UnregisterPurchasedCooking();
        }

        protected override void OnCloseTalkbox()
        {
            // Completes the tutorial and removes the exclamation on every close, not only on the
            // first talk.
            base.OnCloseTalkbox();
            CompleteTutorial();
            DespawnExclamation();
        }

        public override bool TryOperate()
        {
            if (GameApp.data.cooking.IsSoldOut)
            {
                return false;
            }

            return base.TryOperate();
        }

        public override void Operate()
        {
            base.Operate();
            ActivateProcess();
            StartOpenDialog();
            DespawnTalkInteraction();
            DespawnInteraction();
        }

        //-------------------------------------------------------------
        //  Dialog
        //-------------------------------------------------------------

        protected override void SetDialogParams()
        {
            // Only the follow point is passed here; prices reach the dialog through SetPrice
            // instead.
            dialogParams = new object[] { FloatyPoint };
        }

        protected override void OnPrevOpenDialog()
        {
            base.OnPrevOpenDialog();

            if (dialog != null)
            {
                // Setup runs only when the opened dialog is a DialogUncleMaxCooking. Prices and
                // affinity are set before LoadCooking and Refresh, so the refreshed view uses
                // them.
                DialogUncleMaxCooking dialogUncleMaxCooking = dialog as DialogUncleMaxCooking;

                if (dialogUncleMaxCooking != null)
                {
                    dialogUncleMaxCooking.SetPrice(DefaultPrice, AdditionalPrice);

                    // 호감도 표기
                    dialogUncleMaxCooking.SetAffinity(Affinity);
                    dialogUncleMaxCooking.LoadCooking();
                    dialogUncleMaxCooking.Refresh();
                    dialogUncleMaxCooking.SetFollowing(transform);
                }
            }
        }

        /// <summary>
        /// When isBuying is true, isOperated stays set and the prompt is hidden, so the NPC stays
        /// closed after a purchase; when false, the flag is reset and the prompt is offered again.
        /// The talk prompt is offered in both cases.
        /// </summary>
        protected override void OnClosedDialogWithValue(bool isBuying)
        {
            base.OnClosedDialogWithValue(isBuying);

            // 요리 구매
            Operated();

            if (isBuying)
            {
                isOperated = true;
                DespawnInteraction();
            }
            else
            {
                isOperated = false;

                if (TrySpawnInteraction())
                {
                    SpawnInteraction();
                }
            }

            if (TrySpawnTalkInteraction())
            {
                SpawnTalkInteraction();
            }

            DespawnExclamation();
            DeactiveProcess();
        }

        public override bool TrySpawnInteraction()
        {
            if (GameApp.data.cooking.IsSoldOut)
            {
                return false;
            }

            return base.TrySpawnInteraction();
        }

        //-------------------------------------------------------------

        protected override bool TrySpawnExclamation()
        {
            // The exclamation shows only until the tutorial is complete.
            return !CheckCompleteTutorial();
        }
    }
}
