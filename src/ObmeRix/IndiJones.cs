/*
 * A mystery-dice NPC whose reroll count and price are kept in GamePrefs. On player spawn it hides
 * the dice before its tutorial is done, hides the dice and locks itself once the DiceCompleted
 * flag is set, and otherwise shows the dice and loads the saved values. Each operation rerolls the
 * dice, uses up one reroll and doubles the price once no rerolls remain. OnOperate sets the
 * completed flag, and any stage-move command deletes it again.
 */
using UnityEngine;

namespace ObmeRix
{
    public class IndiJones : NPC
    {
        public MysteryDice Dice;

        /// <summary>
        /// This starting value is kept when no saved count exists; LoadRerollCount overwrites it
        /// only if the key is present.
        /// </summary>
        public int RerollCount = 3;
        public int RerollPrice = 50;
        public bool IsDeveloper = false;

        public override void AutoGetComponents()
        {
            Dice = GetComponentInChildren<MysteryDice>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // All three stage-move commands clear the completed flag, so the dice can be used
            // again in the next stage.
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
        }

        protected void OnStageMoved()
        {
            DeleteDiceCompleted();
        }

        /// <summary>
        /// This overload exists so the int-carrying custom-stage event can use the same handler.
        /// </summary>
        protected void OnStageMoved(int stageTID)
        {
            DeleteDiceCompleted();
        }

        protected override void OnPlayerCharacterSpawned()
        {
            if (CheckCompleteTutorial() == false)
            {
                DespawnDice();
            }
            else if (CheckDiceCompleted() == true)
            {
                DespawnDice();

                // A completed dice stays locked for the rest of this stage.
                Lock();
            }
            else
            {
                SpawnDice();

                LoadRerollCount();
                LoadRerollPrice();
            }

            base.OnPlayerCharacterSpawned();
        }

        public override void Operate()
        {
            base.Operate();

            if (Dice != null)
            {
                Dice.RerollDices();
                Dice.PlayRerollAnimation();

                // Mathf.Max holds the count at zero, so every operation after the last free reroll
                // doubles the price again. Example: count 1 becomes 0, and the price goes from 50
                // to 100, then to 200 on the next operation.
                RerollCount = Mathf.Max(RerollCount - 1, 0);
                if (RerollCount == 0)
                {
                    DoublePrice();
                }

                SaveRerollCount();

                // The flag is reset so the dice can be rerolled again straight away.
                isOperated = false;
            }
        }

        public void DoublePrice()
        {
            RerollPrice *= 2;
            // Price mirrors RerollPrice, so the shown price and the charge both use the doubled
            // value.
            Price = RerollPrice;

            RefreshPriceInteraction();

            SaveRerollPrice();
        }

        protected override void OnCloseTalkbox()
        {
            base.OnCloseTalkbox();

            // The exclamation mark is removed only if TryDespawnExclamation allows it.
            if (TryDespawnExclamation() == true)
            {
                DespawnExclamation();
            }

            SpawnDice();
        }

        public void OnOperate()
        {
            Lock();

            DespawnPriceInteraction();

            // This persistent flag makes CheckDiceCompleted lock the NPC on the next spawn, until
            // a stage move deletes it.
            GamePrefs.SetBool("DiceCompleted", true);
        }

        private bool CheckDiceCompleted()
        {
            if (GamePrefs.HasKey("DiceCompleted"))
            {
                if (GamePrefs.GetBool("DiceCompleted") == true)
                {
                    return true;
                }
            }
            return false;
        }

        private void RefreshPriceInteraction()
        {
            if (Sensor != null)
            {
                // The price tag is created first if it is allowed, and then set to the current
                // value.
                if (Sensor.TrySpawnPriceInteraction() == true)
                {
                    Sensor.SpawnPriceInteraction(Currency, Price);
                }
                Sensor.ChangePriceInteraction(Currency, Price);
            }
        }

        private void SpawnDice()
        {
            if (Dice != null)
            {
                Dice.Spawn();
            }
        }

        private void DespawnDice()
        {
            if (Dice != null)
            {
                Dice.Despawn();
            }
        }

        private void LoadRerollCount()
        {
            if (GamePrefs.HasKey("DiceRerollCount"))
            {
                // The fallback of 0 is never used, because the key is checked first.
                RerollCount = GamePrefs.GetInt("DiceRerollCount", 0);
            }
        }

        private void SaveRerollCount()
        {
            GamePrefs.SetInt("DiceRerollCount", RerollCount);
            GamePrefs.AddLocalKey("DiceRerollCount");
        }

        private void LoadRerollPrice()
        {
            if (GamePrefs.HasKey("DiceRerollPrice"))
            {
                RerollPrice = GamePrefs.GetInt("DiceRerollPrice", 0);
                // The loaded price also becomes Price, so a doubled price carries over between
                // spawns.
                Price = RerollPrice;
            }
        }

        private void SaveRerollPrice()
        {
            GamePrefs.SetInt("DiceRerollPrice", RerollPrice);
            GamePrefs.AddLocalKey("DiceRerollPrice");
        }

        private void DeleteDiceCompleted()
        {
            GamePrefs.Delete("DiceCompleted");
        }
    }
}
