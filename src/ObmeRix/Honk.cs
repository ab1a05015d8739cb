/*
 * A shop NPC that drives the ShopGearGroup under it. Before its tutorial is done, it hides the
 * gears on player spawn and starts talking at once. Closing that talk box unlocks and activates
 * the gears, completes the tutorial and shows the price tag. After the tutorial, each operation
 * charges currency, restocks the gears, updates the shown price and blocks input for 1.5 seconds.
 * The restock price grows by a fixed step for each operation, and the gear discount scales with
 * the NPC's affinity.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class Honk : NPC
    {
        public ShopGearGroup LinkedShopGearGroup;
        public int AddtionalRestockPrice = 50;
        public float DiscountRate = 0.15f;

        public override void AutoGetComponents()
        {
            // Takes the first ShopGearGroup found on this object or its children; the gear helpers
            // below do nothing while it is null.
            LinkedShopGearGroup = GetComponentInChildren<ShopGearGroup>();
        }

        protected override void OnPlayerCharacterSpawned()
        {
            base.OnPlayerCharacterSpawned();

            if (CheckCompleteTutorial() == false)
            {
                // During the tutorial the gears stay hidden until the talk box closes.
                DeactiveGears();

                if (TryTalk() == true)
                {
                    Talk();
                    return;
                }
            }
            else
            {
                ActivateGears();
            }
        }

        protected override void OpenTalkBoxImmediately()
        {
            base.OpenTalkBoxImmediately();

            // The prompts are removed as soon as the talk box opens, so they do not sit over the
            // conversation.
            DespawnInteraction();
            DespawnTalkInteraction();
        }

        protected override void OnCloseTalkbox()
        {
            if (CheckCompleteTutorial() == false)
            {
                ActivateGears();
                UnlockGears();

                // Runs only on the first close, while the tutorial is incomplete; later closes
                // skip the gear setup.
                CompleteTutorial();

                // 가격표
                if (TrySpawnPriceInteraction())
                {
                    SpawnPriceInteraction();
                }
            }

            DeactiveProcess();

            // After the current frame ends, input is unlocked and IsStartTalk is cleared.
            StartXCoroutine(ProcessClearTutorial());
        }

        public override bool TryOperate()
        {
            // Currency is checked and spent first; if that fails, base.TryOperate is never
            // reached.
            if (TryUseCurrencyWithUI() == false)
                return false;

            return base.TryOperate();
        }

        public override void Operate()
        {
            base.Operate();

            // The price is computed after base.Operate, so it uses whatever operationCount
            // base.Operate leaves.
            ChangePriceInteraction(GetPrice());

            // 상품이 추가됩니다. 
            ActivateGears();

            // 골드를 소모해서 여러번 생성되는 것을 막기위해 잠시 사용을 제한합니다.
            StartXCoroutine(ProcessBlockOperate());
        }

        protected override int GetPrice()
        {
            // Example: Price 100, AddtionalRestockPrice 50 and operationCount 2 give 100 + 50 × 2
            // = 200.
            return Price + AddtionalRestockPrice * operationCount;
        }

        protected float GetDiscountRate()
        {
            // Example: a DiscountRate of 0.15 and an Affinity of 2 give a rate of 0.3.
            return DiscountRate * Affinity;
        }

        private void ChangePriceInteraction(int price)
        {
            if (Sensor != null)
            {
                Sensor.ChangePriceInteraction(Currency, price);
            }
        }

        /// <summary>
        /// For 1.5 seconds, input is locked, isOperated is true and both prompts are hidden;
        /// afterwards everything is restored in reverse.
        /// </summary>
        private IEnumerator ProcessBlockOperate()
        {
            GameOption.LockCharacterInput();
            isOperated = true;

            DespawnInteraction();
            DespawnTalkInteraction();

            yield return new WaitForSeconds(1.5f);

            GameOption.UnlockCharacterInput();

            SpawnInteraction();
            SpawnTalkInteraction();

            isOperated = false;
        }

        private IEnumerator ProcessClearTutorial()
        {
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

        private void ActivateGears()
        {
            if (LinkedShopGearGroup != null)
            {
                // The order matters: candidates are picked, gears are set up, the discount is
                // applied to them, and only then are they shown. Each call runs the whole sequence
                // again.
                LinkedShopGearGroup.PickCandidates();
                LinkedShopGearGroup.SetupGears();
                LinkedShopGearGroup.SetDiscountRate(GetDiscountRate());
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

        public override bool TrySpawnInteraction()
        {
            // The interaction prompt also needs the affinity condition to pass.
            if (CheckAffinityCondition() == false)
                return false;

            return base.TrySpawnInteraction();
        }

        protected override void SpawnInteraction()
        {
            base.SpawnInteraction();
        }
    }
}
