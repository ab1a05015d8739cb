/*
 * Raises the OnEnter and OnExit UnityEvents when a 2D collider enters or leaves this trigger, but
 * only if the collider has TargetTag and its layer is in TargetLayerMask.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    [System.Serializable]
    public class NPCTriggerEnterEvent : UnityEvent { }
    [System.Serializable]
    public class NPCTriggerExitEvent : UnityEvent { }

    public class NPCTrigger : XBehaviour
    {
        public GameTags TargetTag;
        public LayerMask TargetLayerMask;
        public Collider2D TriggerCollider;

        public NPCTriggerEnterEvent OnEnter;
        /// <summary>
        /// This field uses the enter event class, like OnEnter.
        /// </summary>
        public NPCTriggerEnterEvent OnExit;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Both the tag and the layer must match; failing either one raises nothing.
            if (GameTag.CompareTag(collision, TargetTag))
            {
                // The layer mask is cast to its int bit value for the membership test.
                if (GameLayer.Mask.IsInMask(collision.gameObject.layer, (int)TargetLayerMask))
                {
                    if (OnEnter != null)
                    {
                        OnEnter.Invoke();
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (GameTag.CompareTag(collision, TargetTag))
            {
                if (GameLayer.Mask.IsInMask(collision.gameObject.layer, (int)TargetLayerMask))
                {
                    if (OnExit != null)
                    {
                        OnExit.Invoke();
                    }
                }
            }
        }
    }
}
