/*
 * Base for trigger areas that react to the player and show pooled UI popups: an interaction
 * prompt, a price tag and a risk marker. Auto setup sets the layer, tags the object as a sensor
 * and makes its BoxCollider2D a trigger, and OnStart registers the sensor with SensorManager.
 * Subclasses override the Try checks and the enter and exit hooks. The Spawn and Despawn pairs
 * keep at most one instance of each popup in its field and return it to ResourcesManager. Lock and
 * Unlock toggle the collider, and player death clears the popups.
 */
using DG.Tweening;
using Doozy.Engine.UI;
using Rewired;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;
namespace ObmeRix
{
    using UnityEngine;

    public abstract class XSensor : XBehaviour
    {
        public enum SensorTypes
        {
            None,
            MapObject,
            NPC
        }

        /// <summary>
        /// String key used for the prompt text; when it is null or empty, InteractionContent is
        /// used as literal text instead.
        /// </summary>
        public string InteractionTitle = "Interaction_Operate";

        public BoxCollider2D BoxCollider2D;
        public string InteractionContent; // Manual Interaction Content

        public Transform InteractionOffset;
        /// <summary>
        /// Anchor shared by the price and risk popups; AutoGetComponents finds it among the
        /// children by name.
        /// </summary>
        public Transform PriceInteractionOffset;

        public UIInteraction Interaction; // 상호작용 입력에 사용. 말풍선 표기.
        public UIInteraction Interaction2; // 상호작용을 위한 인풋이 필요없는 형태의 말풍선 표기, 2번째 슬롯, 2개까지 허용하자.
        public UIPriceInteraction PriceInteraction; // Interaction과 비슷하지만, 가격 값을 표시한다.
        public UIRiskInteraction RiskInteraction; // Interaction과 비슷하지만, 위험도 값을 표시한다.


        // 강제로 Interaction / Price Interaction을 끕니다.
        public bool BlockInteraction;
        public bool BlockPriceInteraction;

        public bool UseSpawnPriceInteractionAtStart; // OnStart()에서 PriceInteraction을 생성합니다.
        public bool UseSpawnPriceInteractionOnEnter; // 플레이어 진입 시 PriceInteraction을 생성합니다.
        public bool UseSpawnRiskInteractionAtStart; // OnStart()에서 RiskInteraction을 생성합니다.


        #region Property
        /// <summary>
        /// Subclasses override this to report whether they are a map object or an NPC.
        /// </summary>
        public virtual SensorTypes SensorType => SensorTypes.None;
        #endregion

        public override void AutoSetting()
        {
            gameObject.layer = 16;
            GameTag.SetTag(gameObject, GameTags.Sensor);

            if (BoxCollider2D != null)
            {
                // Trigger mode lets the player pass through while overlaps are still reported.
                BoxCollider2D.isTrigger = true;
            }
        }

        public override void AutoGetComponents()
        {
            BoxCollider2D = GetComponent<BoxCollider2D>();
            // transform.Find returns null when no direct child has this name, and the field is
            // then left null.
            PriceInteractionOffset = transform.Find("Price Interaction Offset");
        }

        public override void AutoAddComponents()
        {
            if (BoxCollider2D == null)
            {
                BoxCollider2D = gameObject.AddComponent<BoxCollider2D>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Expects SensorManager.Instance to exist by the time OnStart runs.
            SensorManager.Instance.Add(this);
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
        }

        private void OnPlayerCharacterDied()
        {
            // Removes the prompt, price and risk popups; Interaction2 is not touched.
            DespawnInteractions();
        }

        public virtual void OnEnterPlayerSensor()
        {
        }

        public virtual void OnExitPlayerSensor()
        {
        }

        public bool DetectPlayerSensor()
        {
            // Passes the sensor position and the collider's size to the area check, so
            // BoxCollider2D must be assigned.
            return CharacterManager.Instance.CheckPlayerInArea(position, BoxCollider2D.size);
        }

        public bool CompareCollider(Collider2D collider)
        {
            if (BoxCollider2D == null)
            {
                return false;
            }

            // Returns false when no collider is assigned, even if the argument is null.
            return BoxCollider2D == collider;
        }

        /// <summary>
        /// 비활성화 상태로 고정. 결투, 튜토리얼 등 시스템의 입장에서 활성화 시키는 시스템이 사용합니다..
        /// </summary>
        public void Lock()
        {
            if (BoxCollider2D != null)
            {
                // Disabling the collider stops trigger detection until Unlock re-enables it.
                BoxCollider2D.enabled = false;
            }
        }

        /// <summary>
        /// BoxCollider 의 비활성 고정을 풀어줍니다.
        /// </summary>
        public void Unlock()
        {
            if (BoxCollider2D != null)
            {
                BoxCollider2D.enabled = true;
            }
        }

        public virtual NPC GetNPC()
        {
            return null;
        }

        public virtual MapObject GetMapObject()
        {
            return null;
        }

        #region Interactions
        //-------------------------------------------------------------

        public virtual void DespawnInteractions()
        {
            DespawnInteraction();
            DespawnPriceInteraction();
            DespawnRiskInteraction();
        }

        //-------------------------------------------------------------
        //  Interaction
        //-------------------------------------------------------------

        public virtual bool TrySpawnInteraction()
        {
            if (BlockInteraction)
            {
                return false;
            }

            return true;
        }

        public void SetInteractionTextStringKey(string key)
        {
            // Stores the key for a later SpawnInteraction and also updates a live prompt
            // immediately.
            InteractionTitle = key;

            if (Interaction != null)
            {
                Interaction.SetTextStringKey(InteractionTitle);
            }
        }

        public void SetInteractionText(string content)
        {
            // Clearing the title makes SpawnInteraction take the content branch. With no live
            // prompt, the text is kept in InteractionContent for that spawn; with a live prompt,
            // only its text changes and InteractionContent keeps its earlier value.
            InteractionTitle = null;

            if (Interaction != null)
            {
                Interaction.SetText(content);
            }
            else
            {
                InteractionContent = content;
            }
        }

        public void SpawnInteraction()
        {
            // A prompt is anchored at the player's InteractionPoint, so nothing spawns without a
            // player character.
            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            // Only one prompt is held at a time; repeated calls keep the existing one.
            if (Interaction != null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(InteractionTitle))
            {
                // The key takes priority over InteractionContent; if both are empty, no prompt is
                // spawned.
                Interaction = ResourcesManager.SpawnInteraction(InteractionTitle, CharacterManager.playerCharacter.InteractionPoint);
            }
            else if (!string.IsNullOrEmpty(InteractionContent))
            {
                Interaction = ResourcesManager.SpawnInteraction(null, CharacterManager.playerCharacter.InteractionPoint);
                Interaction.SetText(InteractionContent);
            }
        }

        public virtual void DespawnInteraction()
        {
            if (Interaction != null)
            {
                ResourcesManager.Despawn(Interaction.gameObject);
                // Clearing the field lets the next SpawnInteraction create a fresh prompt.
                Interaction = null;
            }
        }

        public void PunchScale1Interaction()
        {
            if (Interaction != null)
            {
                Interaction.PunchScale1Rewind();
            }
        }

        //-------------------------------------------------------------
        //  Price Interaction
        //-------------------------------------------------------------

        public virtual bool TrySpawnPriceInteraction()
        {
            // Returns false while a price popup already exists or BlockPriceInteraction is set.
            if (PriceInteraction != null)
            {
                return false;
            }

            if (BlockPriceInteraction)
            {
                return false;
            }

            return true;
        }

        public void SpawnPriceInteraction(CurrencyNames currency, int price)
        {
            if (PriceInteraction != null)
            {
                // An existing popup is updated in place rather than replaced, even when the
                // currency is None or the price is 0.
                ChangePriceInteraction(currency, price);
                return;
            }

            if (currency == CurrencyNames.None)
            {
                return;
            }

            // Only a price of exactly 0 is skipped; negative values are not filtered here.
            if (price == 0)
            {
                return;
            }

            PriceInteraction = ResourcesManager.SpawnPriceInteraction(currency, price, PriceInteractionOffset);
        }

        public virtual void DespawnPriceInteraction()
        {
            if (PriceInteraction != null)
            {
                ResourcesManager.Despawn(PriceInteraction.gameObject);
                PriceInteraction = null;
            }
        }

        public void PressPriceInteraction()
        {
            if (PriceInteraction != null)
            {
                PriceInteraction.Press();
            }
        }

        public void ChangePriceInteraction(CurrencyNames currency, int price)
        {
            if (PriceInteraction != null)
            {
                PriceInteraction.Setup(currency, price);
            }
        }

        //-------------------------------------------------------------
        //  Risk Interaction
        //-------------------------------------------------------------

        public void SpawnRiskInteraction()
        {
            if (RiskInteraction == null)
            {
                // Placed at PriceInteractionOffset, the same anchor as the price popup.
                RiskInteraction = ResourcesManager.SpawnRiskInteraction(PriceInteractionOffset);
            }
        }

        public void DespawnRiskInteraction()
        {
            if (RiskInteraction != null)
            {
                ResourcesManager.Despawn(RiskInteraction.gameObject);
                RiskInteraction = null;
            }
        }

        public void PressRiskInteraction()
        {
            if (RiskInteraction != null)
            {
                RiskInteraction.Press();
            }
        }
        #endregion
    }
}
