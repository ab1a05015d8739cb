/*
 * Stage boundary trigger that kills any character leaving it. The collider is disabled at init and
 * enabled when the stage start event arrives. On exit, the character found for the collider is
 * made to suicide through its vital component.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class StageBoundary : XBehaviour
    {
        public BoxCollider2D BoundaryCollider;
        public Rigidbody2D BoundaryRigidbody;

        protected override void OnInit()
        {
            base.OnInit();

            if (BoundaryCollider != null)
            {
                // While disabled, the collider raises no exit events, so nothing is killed before
                // STAGE_STARTED arrives.
                BoundaryCollider.enabled = false;
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        private void OnStageStarted()
        {
            if (BoundaryCollider != null)
            {
                BoundaryCollider.enabled = true;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (character == null)
            {
                return;
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (character == null)
            {
                return;
            }

            // Colliders with no character found for them are ignored; any character that leaves is
            // killed, whatever kind it is.
            character.MyVital.Suicide();
        }
    }
} // ObmeRix
