/*
 * Drives an NPC that lowers the stage danger level through a dialog, which shows a default price
 * and a discount scaled by affinity. The NPC is not spawned at maximum danger, and operating it
 * requires the stage data to accept a danger level decrease. Operate opens the dialog and hides
 * the prompts. Closing the dialog marks the operation done, clears isOperated so the NPC can be
 * used again, and restores the prompts.
 */
using Lean.Pool;
using UnityEngine;
using Doozy.Engine;
using DG.Tweening;
using UnityEngine.UI;

namespace ObmeRix
{
    public class Rio : NPC, IPoolable
    {
        public int DefaultPrice = 200;
        public int DiscountPrice = 50;
        public Transform DialogPoint;

        #region Property
        public override DialogNames DialogName => DialogNames.RiskLevel;
        #endregion

        //-------------------------------------------------------------

        public void OnSpawn()
        {

        }

        public void OnDespawn()
        {
        }

        public override bool TrySpawn()
        {
            if (GameApp.data.stage.CheckDangerLevelMax()) // 위험도 최고일 경우
            {
                return false;
            }

            return base.TrySpawn();
        }

        /// <summary>
        /// Returns false, so the talk gated by TryTalkInCompleted is not offered.
        /// </summary>
        public override bool TryTalkInCompleted()
        {
            return false;
        }

        protected override void OnCloseTalkbox()
        {
            // The first close of the talk box completes the tutorial and removes the exclamation
            // mark.
            if (!CheckCompleteTutorial())
            {
                CompleteTutorial();
                DespawnExclamation();
            }

            base.OnCloseTalkbox();
        }

        public override bool TryOperate()
        {
            // Operating depends on TryDangerLevelDown in the stage data; when it returns false,
            // the base checks are not reached.
            if (GameApp.data.stage.TryDangerLevelDown() == false)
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

        protected override void SetDialogParams()
        {
            // The dialog receives the values in this order: follow point, default price, then
            // discount. Example: DiscountPrice 50 and Affinity 3 give a discount of 150.
            dialogParams = new object[] { FloatyPoint, DefaultPrice, GetDiscountPrice() };
        }

        protected override void OnOpenDialog()
        {
            base.OnOpenDialog();

            if (dialog != null)
            {
                if (DialogPoint != null)
                {
                    // Falls back to the NPC's own transform when no DialogPoint is assigned.
                    dialog.SetFollowing(DialogPoint);
                }
                else
                {
                    dialog.SetFollowing(transform);
                }
            }
        }

        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();
            Operated();

            // Cleared after Operated so the prompt checks below can pass and the NPC stays
            // reusable.
            isOperated = false;

            if (TrySpawnInteraction())
            {
                SpawnInteraction();
            }

            if (TrySpawnTalkInteraction())
            {
                SpawnTalkInteraction();
            }

            DeactiveProcess();
        }

        //-------------------------------------------------------------

        protected override bool TrySpawnExclamation()
        {
            bool isEnable = !CheckCompleteTutorial();
            return isEnable;
        }

        public override bool TrySpawnInteraction()
        {
            bool isEnable = CheckCompleteTutorial();
            if (isEnable == false)
            {
                return false;
            }

            // The prompt appears only when TryOperate passes, so it stays hidden while the danger
            // level cannot be lowered.
            isEnable = TryOperate();
            if (isEnable == false)
            {
                return false;
            }

            return base.TrySpawnInteraction();
        }

        //-------------------------------------------------------------
        //  Detail
        //-------------------------------------------------------------

        private int GetDiscountPrice()
        {
            return DiscountPrice * Affinity;
        }

    }
}
