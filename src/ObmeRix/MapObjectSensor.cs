/*
 * Player-proximity sensor for a MapObject that spawns and removes its interaction prompts. There
 * are up to three kinds: the primary interaction from the base class, an optional second
 * interaction whose text combines a title with a number, and a price interaction that shows the
 * Owner's currency and price. Entering checks each kind separately through its Try method.
 * Exiting, or the player's death, clears the sensed flag and the interactions. OnStart registers
 * for the death event and OnRelease unregisters it, so the two must stay paired. Owner entry and
 * exit notifications and the enter and exit UnityEvents are raised here as well.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary> 감지기 </summary>
    public class MapObjectSensor : XSensor
    {
        public MapObject Owner;

        /// <summary>
        /// True only between a successful primary-interaction spawn on enter and the next exit or
        /// player death.
        /// </summary>
        public bool IsSense;

        /// <summary>
        /// String key looked up through JsonDataManager to build the second interaction's label.
        /// </summary>
        public string SecondInteractionTitle;

        public XEvent OnEnterSensorCallback;
        public XEvent OnExitSensorCallback;

        /// <summary>
        /// Number appended to the second interaction label; 0 leaves the label as spawned.
        /// </summary>
        private int _secondInteractionValue;

        public override SensorTypes SensorType
        {
            get
            {
                return SensorTypes.MapObject;
            }
        }

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<MapObject>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<MapObject>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);

            if (UseSpawnPriceInteractionAtStart)
            {
                // Price prompts marked for start are spawned without TrySpawnPriceInteraction, so
                // they appear whether or not the player is near.
                SpawnPriceInteraction(Owner.Currency, Owner.Price);
            }

            if (UseSpawnRiskInteractionAtStart)
            {
                SpawnRiskInteraction();
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
        }

        /// <summary>
        /// On death the prompts and sensed state are cleared as if the player had left, but the
        /// Owner's exit handler and exit event are not called.
        /// </summary>
        private void OnPlayerCharacterDied()
        {
            ResetSensed();

            DespawnInteraction();

            DespawnSecondInteraction();
        }

        public override MapObject GetMapObject()
        {
            return Owner;
        }

        public override void OnEnterPlayerSensor()
        {
            // The Owner's enter handler, the sensed flag and the enter event all depend on the
            // primary interaction spawning. The second and price checks run on their own.
            if (TrySpawnInteraction())
            {
                SpawnInteraction();

                CallOnEnterSensorOfMapObject();
                Sensed();

                CallOnEnterSensorEvent();
            }

            if (TrySpawnSecondInteraction())
            {
                SpawnSecondInteraction();
            }

            // A price prompt on enter needs both the eligibility checks and the
            // UseSpawnPriceInteractionOnEnter flag.
            if (TrySpawnPriceInteraction() && UseSpawnPriceInteractionOnEnter)
            {
                SpawnPriceInteraction(Owner.Currency, Owner.Price);
            }
        }

        public override void OnExitPlayerSensor()
        {
            ResetSensed();

            DespawnInteraction();

            DespawnSecondInteraction();

            // Only on-enter price prompts are removed here, so a prompt spawned at start stays
            // after the player leaves.
            if (UseSpawnPriceInteractionOnEnter)
            {
                DespawnPriceInteraction();
            }

            // Unlike enter, exit always notifies the Owner and raises the event, even if no
            // interaction was spawned.
            CallOnExitSensorOfMapObject();

            CallOnExitSensorEvent();
        }

        public void Sensed()
        {
            IsSense = true;
        }

        public void ResetSensed()
        {
            IsSense = false;
        }

        public void AddOnEnterSensorEvent(UnityAction callback)
        {
            OnEnterSensorCallback.AddListener(callback);
        }

        public void AddOnExitSensorEvent(UnityAction callback)
        {
            OnExitSensorCallback.AddListener(callback);
        }

        private void CallOnEnterSensorOfMapObject()
        {
            if (Owner != null)
            {
                Owner.OnEnterPlayerSensor();
            }
        }

        private void CallOnExitSensorOfMapObject()
        {
            if (Owner != null)
            {
                Owner.OnExitPlayerSensor();
            }
        }

        private void CallOnEnterSensorEvent()
        {
            if (OnEnterSensorCallback != null)
            {
                OnEnterSensorCallback.Invoke();
            }
        }

        private void CallOnExitSensorEvent()
        {
            if (OnExitSensorCallback != null)
            {
                OnExitSensorCallback.Invoke();
            }
        }

        public override void DespawnInteractions()
        {
            base.DespawnInteractions();

            DespawnSecondInteraction();
        }

        public override bool TrySpawnInteraction()
        {
            if (Owner == null)
            {
                return false;
            }

            // An already operated owner gets no primary prompt; other cases fall through to the
            // base rules.
            if (Owner.IsOperated)
            {
                return false;
            }

            return base.TrySpawnInteraction();
        }

        public override bool TrySpawnPriceInteraction()
        {
            // Checks run in order and the first failure returns false: blocked flag, no Owner,
            // inactive Owner, no currency, then a price of zero or less.
            if (BlockPriceInteraction)
            {
                return false;
            }

            if (Owner == null)
            {
                return false;
            }

            if (!Owner.ActiveInHierarchy)
            {
                return false;
            }

            if (Owner.Currency == CurrencyNames.None)
            {
                return false;
            }

            if (Owner.Price <= 0)
            {
                return false;
            }

            return true;
        }

        public override void DespawnPriceInteraction()
        {
            // With infinite operation the price prompt is kept, so it stays visible for repeated
            // use.
            if (Owner.UseInfiniteOperation)
            {
                return;
            }

            base.DespawnPriceInteraction();
        }

        public bool TrySpawnSecondInteraction()
        {
            if (Owner.IsLocked)
            {
                return false;
            }

            // The Owner decides last, after the lock check.
            if (!Owner.TrySpawnSecondInteraction())
            {
                return false;
            }

            return true;
        }

        public void SpawnSecondInteraction()
        {
            // Spawns at most once; a second enter while Interaction2 exists does nothing.
            if (Interaction2 == null)
            {
                Interaction2 = ResourcesManager.SpawnSecondInteraction(SecondInteractionTitle,
                    CharacterManager.playerCharacter.TalkInteractionPoint);
                RefreshSecondInteractionText();
            }
        }

        public void SetSecondInteractionValue(int value)
        {
            _secondInteractionValue = value;
            RefreshSecondInteractionText();
        }

        private void RefreshSecondInteractionText()
        {
            if (Interaction2 == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(SecondInteractionTitle))
            {
                return;
            }

            // Text is rebuilt only when there is a spawned prompt, a title key and a non-zero
            // value. For example, a looked-up title "Heal" with value 3 gives "Heal 3".
            if (_secondInteractionValue == 0)
            {
                return;
            }

            string title = JsonDataManager.FindStringClone(SecondInteractionTitle);
            Interaction2.SetTextStringKey(null);
            Interaction2.SetText(string.Format("{0} {1}", title, _secondInteractionValue));
        }

        public virtual void DespawnSecondInteraction()
        {
            if (Interaction2 != null)
            {
                ResourcesManager.Despawn(Interaction2.gameObject);
                // The reference is cleared so the next SpawnSecondInteraction creates a new
                // prompt.
                Interaction2 = null;
            }
        }
    }
}
