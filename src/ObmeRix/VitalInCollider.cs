/*
 * Trigger volume that tracks which vitals on a target layer are inside it. The list stays sorted
 * by distance from an origin, so PickFirst yields the nearest. Entering and leaving raise
 * EnterEvent and ExitEvent, and the global MONSTER_CHARACTER_DIED event removes a dead monster's
 * vital by SID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    [System.Serializable]
    public class VitalInColliderEnter : UnityEvent<Vital>
    {
    }

    [System.Serializable]
    public class VitalInColliderExit : UnityEvent<Vital>
    {
    }

    public class VitalInCollider : XBehaviour
    {
        [SerializeField]
        private Collider2D m_collider = null;

        [SerializeField]
        private List<Vital> m_vitals = new List<Vital>();

        [SerializeField]
        protected LayerMask m_targetLayer;

        [SerializeField]
        protected Transform m_origin;

        public VitalInColliderEnter EnterEvent = new VitalInColliderEnter();
        public VitalInColliderExit ExitEvent = new VitalInColliderExit();

        /// <summary>
        /// Scratch reference reused by the trigger and death handlers; it holds no meaning between
        /// calls.
        /// </summary>
        private Vital m_tempVital;

        /// <summary>
        /// Falls back to this GameObject's collider and forces it into trigger mode, which
        /// OnTriggerEnter2D and OnTriggerExit2D depend on.
        /// </summary>
        public override void AutoSetting()
        {
            if (m_collider == null)
            {
                m_collider = GetComponent<Collider2D>();
            }

            if (m_collider != null)
            {
                m_collider.isTrigger = true;
            }
        }

        /// <summary>
        /// Registration here is paired with unregistration in OnRelease, so a released object
        /// receives no further death events.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            GlobalEvent<MonsterCharacter>.Register(GlobalEventType.MONSTER_CHARACTER_DIED, OnVitalDied);
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            GlobalEvent<MonsterCharacter>.Unregister(GlobalEventType.MONSTER_CHARACTER_DIED, OnVitalDied);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (GameLayer.Mask.IsInMask(collision.gameObject.layer, m_targetLayer))
            {
                // Colliders without a Vital component are ignored, and the Contains check keeps a
                // vital from being listed or announced twice.
                m_tempVital = collision.GetComponent<Vital>();

                if (m_tempVital != null && m_vitals.Contains(m_tempVital) == false)
                {
                    m_vitals.Add(m_tempVital);
                    Sort();

                    if (EnterEvent != null)
                    {
                        EnterEvent.Invoke(m_tempVital);
                    }
                }
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (GameLayer.Mask.IsInMask(collision.gameObject.layer, m_targetLayer))
            {
                m_tempVital = collision.GetComponent<Vital>();

                // Only vitals recorded on entry are removed and announced, so an exit without a
                // matching entry raises no event.
                if (m_tempVital != null && m_vitals.Contains(m_tempVital))
                {
                    m_vitals.Remove(m_tempVital);
                    Sort();

                    if (ExitEvent != null)
                    {
                        ExitEvent.Invoke(m_tempVital);
                    }
                }
            }
        }

        /// <summary>
        /// Orders entries by distance to m_origin, nearest first, so PickFirst returns the closest;
        /// null entries sort to the front. With no origin, every pair compares equal and the order
        /// is not by distance.
        /// </summary>
        private void Sort()
        {
            if (m_vitals != null && m_vitals.Count > 0)
            {
                m_vitals.Sort((Vital a, Vital b) =>
                {
                    if (a == null)
                    {
                        return -1;
                    }

                    if (b == null)
                    {
                        return 1;
                    }

                    if (m_origin == null)
                    {
                        return 0;
                    }

                    float d1 = Vector2.Distance(a.transform.position, m_origin.position);
                    float d2 = Vector2.Distance(b.transform.position, m_origin.position);
                    if (d1 > d2)
                    {
                        return 1;
                    }

                    if (d2 > d1)
                    {
                        return -1;
                    }

                    return 0;
                }
                 );
            }
        }

        /// <summary>
        /// Matches by SID and drops the entry without raising ExitEvent.
        /// </summary>
        private void OnVitalDied(MonsterCharacter target)
        {
            m_tempVital = m_vitals.Find(c => c.SID == target.SID);
            if (m_tempVital != null)
            {
                m_vitals.Remove(m_tempVital);
                Sort();
            }
        }

        /// <summary>
        /// Returns the head of the sorted list, or null when it is empty.
        /// </summary>
        public Vital PickFirst()
        {
            if (m_vitals.Count > 0)
            {
                return m_vitals[0];
            }
            return null;
        }
    }
}
