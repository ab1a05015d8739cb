/*
 * Collects every HUDBuffItem under this object at init and deactivates those whose Index is above
 * 3; slots with Index 3 or lower keep their scene state. A Toggle, when assigned, drives an
 * Animator between its Show and Hide states. The private show and hide helpers enable or disable
 * the overlay and activate or deactivate the same Index-above-3 items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class HUDBuffManager : XBehaviour {
        protected List<HUDBuffItem> m_buffItems;

        [SerializeField] protected Animator m_animator;
        [SerializeField] protected Image m_overlay;
        [SerializeField] protected Toggle m_showToggle;

        protected bool isShow;

        protected override void OnInit() {
            base.OnInit();

            isShow = false;
            m_buffItems = new List<HUDBuffItem>();

            HUDBuffItem[] buffs = GetComponentsInChildren<HUDBuffItem>();
            for (int i = 0; i < buffs.Length; i++) {
                m_buffItems.Add(buffs[i]);

                // Index 4 and up are cleared through Deactivate. Index 3 and below keep whatever
                // the scene set.
                if (buffs[i].Index > 3) {
                    buffs[i].Deactivate();
                }
            }

            // Falls back to an Animator on this same object when none was assigned in the
            // inspector, since OnValueChanged plays states on it.
            if (m_animator == null) {
                m_animator = GetComponent<Animator>();
            }

            if (m_showToggle != null) {
                m_showToggle.onValueChanged.AddListener(OnValueChanged);
            }
        }

        protected override void OnStart() {
            base.OnStart();
        }

        /// <summary>
        /// Plays the state named Show when the toggle turns on and Hide when it turns off, so the
        /// Animator needs both state names.
        /// </summary>
        protected void OnValueChanged(bool value) {
            if (value) {
                m_animator.Play("Show");
            } else {
                m_animator.Play("Hide");
            }
        }

        private void ShowAllBuffItems() {
            m_overlay.enabled = true;

            for (int i = 0; i < m_buffItems.Count; i++) {
                if (m_buffItems[i].Index > 3) {
                    // Activate re-enables the icon and cover Images with the sprites they held
                    // before Deactivate, because Deactivate only disables them.
                    m_buffItems[i].Activate();
                }
            }
        }

        private void HideAllBuffItems() {
            m_overlay.enabled = false;

            for (int i = 0; i < m_buffItems.Count; i++) {
                if (m_buffItems[i].Index > 3) {
                    m_buffItems[i].Deactivate();
                }
            }
        }
    }
}
