/*
 * The player-proximity sensor for an NPC. When the player enters, it spawns the interaction
 * prompt, the talk prompt and the price tag, each only if both its own checks and the owner's
 * checks agree, and then notifies the owner. When the player leaves, it removes them again.
 * Entries are ignored while the owner is missing, locked or operated. The talk prompt is placed at
 * the player's talk point and cached, so only one exists at a time.
 */
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class NPCSensor : XSensor
    {
        public NPC Owner;

        public string TalkInteractionTitle = "Interaction_Talk";
        public UIInteraction TalkInteraction;

        public override SensorTypes SensorType
        {
            get { return SensorTypes.NPC; }
        }

        public override NPC GetNPC()
        {
            return Owner;
        }

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<NPC>();
            // Find returns null when the child is missing, in which case AutoAddComponents creates
            // it.
            InteractionOffset = transform.Find("Interaction Offset");
        }

        public override void AutoAddComponents()
        {
            if (InteractionOffset == null)
            {
                var interactionObject = GameObjectEx.CreateGameObject("Interaction Offset", transform);
                InteractionOffset = interactionObject.transform;
            }
        }

        public override void AutoNaming()
        {
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Repeats the lookups at runtime in case the editor-time setup did not fill them.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<NPC>();
            }

            if (InteractionOffset == null)
            {
                InteractionOffset = transform.Find("Interaction Offset");
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (UseSpawnPriceInteractionAtStart)
            {
                // Shows the owner's current currency and price from the start.
                SpawnPriceInteraction(Owner.Currency, Owner.Price);
            }
        }

        public override void OnEnterPlayerSensor()
        {
            // These early returns skip every prompt and also the owner's enter notification.
            if (Owner == null) return;

            if (Owner.IsLocked) return;

            if (Owner.IsOperated) return;

            if (TrySpawnInteraction() == true)
            {
                SpawnInteraction();
            }

            if (TrySpawnTalkInteraction() == true)
            {
                SpawnTalkInteraction();
            }

            if (UseSpawnPriceInteractionOnEnter == true)
            {
                if (TrySpawnPriceInteraction() == true)
                {
                    SpawnPriceInteraction(Owner.Currency, Owner.Price);
                }
            }

            Owner.OnEnterPlayerSensor();
        }

        public override void OnExitPlayerSensor()
        {
            DespawnInteraction();
            DespawnTalkInteraction();

            // Only a price tag that was spawned on enter is removed on exit.
            if (UseSpawnPriceInteractionOnEnter == true)
            {
                DespawnPriceInteraction();
            }

            Owner.OnExitPlayerSensor();
        }

        public override bool TrySpawnPriceInteraction()
        {
            // The sensor's own check runs first; the owner can only narrow the result further.
            if (base.TrySpawnPriceInteraction() == false)
                return false;

            return Owner.TrySpawnPriceInteraction();
        }

        public override bool TrySpawnInteraction()
        {
            // Here the owner is asked first, and the base check runs only if the owner allows it.
            if (Owner.TrySpawnInteraction() == false)
                return false;

            return base.TrySpawnInteraction();
        }

        public bool TrySpawnTalkInteraction()
        {
            return Owner.TrySpawnTalkInteraction();
        }

        public void SpawnTalkInteraction()
        {
            // An existing prompt is kept, so repeated entries do not create duplicates.
            if (TalkInteraction == null)
            {
                // The prompt is attached to the player's talk point, not to the NPC.
                Transform interaction = CharacterManager.playerCharacter.TalkInteractionPoint;
                TalkInteraction = ResourcesManager.SpawnTalkInteraction(TalkInteractionTitle, interaction);
            }
        }

        public void SetTalkInteractionTitle(string stringKey)
        {
            // The new title applies only to the next spawned prompt; one already shown is not
            // rebuilt.
            TalkInteractionTitle = stringKey;
        }

        public virtual void DespawnTalkInteraction()
        {
            if (TalkInteraction != null)
            {
                ResourcesManager.Despawn(TalkInteraction.gameObject, 0f);
                // Cleared so that the next SpawnTalkInteraction creates a new prompt.
                TalkInteraction = null;
            }
        }

        public void PunchScale1TalkInteraction()
        {
            if (TalkInteraction != null)
            {
                TalkInteraction.PunchScale1Rewind();
            }
        }
    }
}
