/*
 * Drives a shop NPC whose linked ShopGearGroup offers rerollable gears, with a restock price that
 * rises with each operation and a discount derived from affinity. Before the tutorial the gears
 * stay off, and a talk starts when the player character spawns. Closing that first talk unlocks
 * and activates the gears, shows the price and completes the tutorial. After that, each Operate
 * checks the restock price through the UI, rerolls the gears, updates the price the sensor shows,
 * and locks input for 1.5 seconds through ProcessBlockOperate. Prompts and the price tag are
 * allowed only while the group still reports settable gears.
 */
using Lean.Pool;
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace ObmeRix
{
    public class Sophia : NPC
    {
        public ShopGearGroup LinkedShopGearGroup;

        public int AddtionalRestockPrice = 50;
        public int DiscountPrice = 100;

        /// <summary>
        /// Price computed in the last Operate and shown on the sensor's price popup.
        /// </summary>
        private int m_sophiaPrice;

        public override void AutoGetComponents()
        {
            LinkedShopGearGroup = GetComponentInChildren<ShopGearGroup>();
        }

        protected override void OnPlayerCharacterSpawned()
        {
            base.OnPlayerCharacterSpawned();

            if (!CheckCompleteTutorial())
            {
                DeactiveGears();

                if (TryTalk())
                {
                    Talk();
                }
            }
            else
            {
                ActivateRiskGears();
                SpawnPriceInteraction();
            }
        }

        protected override void OpenTalkBoxImmediately()
        {
            // Opening the talk box hides both prompts so they do not overlap it.
            base.OpenTalkBoxImmediately();

            DespawnInteraction();
            DespawnTalkInteraction();
        }

        protected override void OnCloseTalkbox()
        {
            if (!CheckCompleteTutorial())
            {
                ActivateRiskGears();
                UnlockGears();

                SpawnPriceInteraction();
                CompleteTutorial();
            }
            else
            {
                if (TrySpawnInteraction())
                {
                    SpawnInteraction();
                }

                if (TrySpawnTalkInteraction())
                {
                    SpawnTalkInteraction();
                }
            }

            // Runs on both branches: DeactiveProcess first, then ProcessClearTutorial unlocks
            // input at the end of the frame.
            DeactiveProcess();
            StartXCoroutine(ProcessClearTutorial());
        }

        public override bool TryOperate()
        {
            // Currency is checked through the UI first and the gear check follows; if either
            // fails, the base checks are not reached.
            if (!TryUseCurrencyWithUI())
            {
                return false;
            }

            if (LinkedShopGearGroup != null && !LinkedShopGearGroup.CheckSettingGears())
            {
                return false;
            }

            return base.TryOperate();
        }

        public override void Operate()
        {
            base.Operate();

            // Read after base.Operate, so the shown price uses operationCount as it stands after
            // the base call.
            m_sophiaPrice = GetPrice();
            ChangePriceInteraction(m_sophiaPrice);
            ActivateRiskGears();

            StartXCoroutine(ProcessBlockOperate());

            // When the reroll leaves no gears to set, the price popup is removed so no further
            // restock is shown.
            if (LinkedShopGearGroup.CheckSettingGears() == false)
            {
                DespawnPriceInteraction();
            }
        }

        protected override int GetPrice()
        {
            // Example: Price 100, AddtionalRestockPrice 50 and operationCount 2 give 200.
            return Price + (AddtionalRestockPrice * operationCount);
        }

        private int GetDiscountPrice()
        {
            // Affinity is shifted down by one and clamped to 0 to 3. With the default 100,
            // affinity 1 gives 0, affinity 3 gives 200, and affinity 5 or more gives 300.
            return DiscountPrice * Mathf.Clamp(Affinity - 1, 0, 3);
        }

        private void ChangePriceInteraction(int price)
        {
            if (Sensor != null)
            {
                Sensor.ChangePriceInteraction(Currency, price);
            }
        }

        IEnumerator ProcessBlockOperate()
        {
            // Input stays locked and isOperated stays true for the 1.5 second wait; both are reset
            // at the end, after the prompts are offered again.
            GameOption.LockCharacterInput();
            isOperated = true;

            DespawnInteraction();
            DespawnTalkInteraction();

            // 자동으로 N초 동안 해금 대기
            yield return new WaitForSeconds(1.5f);

            GameOption.UnlockCharacterInput();

            if (TrySpawnInteraction())
            {
                SpawnInteraction();
            }

            if (TrySpawnTalkInteraction())
            {
                SpawnTalkInteraction();
            }

            isOperated = false;
        }

        IEnumerator ProcessClearTutorial()
        {
            // Waits for the end of the frame before unlocking input and clearing IsStartTalk.
            yield return new WaitForEndOfFrame();
            GameOption.UnlockCharacterInput();

            IsStartTalk = false;
        }

        private void UnlockGears()
        {
            if (LinkedShopGearGroup != null)
            {
                LinkedShopGearGroup.UnlockGears();
            }
        }

        private void ActivateRiskGears()
        {
            if (LinkedShopGearGroup != null)
            {
                // Order: pick candidates, set them up, apply the affinity discount, then activate.
                LinkedShopGearGroup.PickCandidates();
                LinkedShopGearGroup.SetupGears();

                int discountPrice = GetDiscountPrice();
                LinkedShopGearGroup.SetDiscountPrice(discountPrice);

                LinkedShopGearGroup.ActivateGears();
            }
        }

        private void DeactiveGears()
        {
            if (LinkedShopGearGroup != null)
            {
                LinkedShopGearGroup.DeactiveGears();
            }
        }

        public override bool TrySpawnPriceInteraction()
        {
            if (LinkedShopGearGroup != null && !LinkedShopGearGroup.CheckSettingGears())
            {
                return false;
            }

            if (Currency == CurrencyNames.None)
            {
                return false;
            }

            // A zero or negative restock price hides the price popup.
            return GetPrice() > 0;
        }

        public override bool TrySpawnInteraction()
        {
            if (LinkedShopGearGroup != null && !LinkedShopGearGroup.CheckSettingGears())
            {
                return false;
            }

            return CheckAffinityCondition() && base.TrySpawnInteraction();
        }

        protected override void SpawnInteraction()
        {
            // Repeats the availability check so a direct call still respects the gear and affinity
            // conditions.
            if (TrySpawnInteraction())
            {
                base.SpawnInteraction();
            }
        }
    }
}
