/*
 * Keeps a list of UIToggle children in sync with one selected index and turns move and decide
 * input into toggle state changes. Select pushes the index to every toggle. The Move methods
 * compute a target index, and OnMove calls Select only when the target differs, then blocks
 * further moves for 0.2 real-time seconds. Decide runs the callback at the chosen index, marks
 * that toggle decided and the rest cancelled, then refuses further decides until Cancel or
 * re-enabling clears IsDecide, unless the chosen toggle uses forced decide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ObmeRix.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class UIToggleGroup : XBehaviour {
        /// <summary>
        /// Length of the move lockout in seconds. It is counted with WaitForSecondsRealtime, so it
        /// still runs out while Time.timeScale is 0.
        /// </summary>
        private const float INPUT_WAIT_TIME = 0.2f;
        [SerializeField] protected List<UIToggle> m_toggles = new List<UIToggle>();
        [SerializeField] protected ToggleGroup m_toggleGroup;
        public int SelectedIndex;

        public bool IsDecide;
        public bool IsCirculate;
        private bool m_blockInput;

        [Space]
        [SerializeField] protected UIToggleGroupDicideCallback[] m_dicideCallback;

        protected override void OnInit() {
            base.OnInit();

            if (m_toggleGroup == null) {
                m_toggleGroup = GetComponent<ToggleGroup>();
            }

            // Serialized toggles take priority. Children are gathered only when the list is
            // missing or empty, in the order GetComponentsInChildren returns them.
            if ((m_toggles == null) || (m_toggles.Count == 0)) {
                UIToggle[] toggles = GetComponentsInChildren<UIToggle>();
                if (toggles != null) {
                    for (int i = 0; i < toggles.Length; i++) {
                        m_toggles.Add(toggles[i]);
                    }
                }
            }
        }

        protected override void OnStart() {
            base.OnStart();

            if (m_toggleGroup.allowSwitchOff) {
                Select(SelectedIndex);
            }
        }

        protected override void OnEnabled() {
            base.OnEnabled();

            // Re-enabling clears any earlier decide and the move lockout, so the group accepts
            // input again.
            IsDecide = false;
            m_blockInput = false;
        }

        public void Select(int index) {
            SelectedIndex = index;
            for (int i = 0; i < m_toggles.Count; i++) {
                // Every toggle gets a value that is true only at SelectedIndex. An index past the
                // end of the list turns every toggle off.
                m_toggles[i].ChangeValue(SelectedIndex == i);
            }
        }

        public bool TryDecide(int index) {
            // Guards run in this order: index past the toggles, already decided, no callbacks,
            // index past the callbacks, then an empty callback slot.
            if (m_toggles.Count <= index) {
                return false;
            }

            if (IsDecide) {
                return false;
            }

            if (m_dicideCallback == null) {
                return false;
            }

            if (m_dicideCallback.Length <= index) {
                return false;
            }

            if (m_dicideCallback[index] == null) {
                return false;
            }

            return true;
        }

        public void Decide() {
            Decide(SelectedIndex);
        }

        public void Decide(int index) {
            if (!TryDecide(index)) {
                return;
            }

            m_dicideCallback[index].Invoke();

            for (int i = 0; i < m_toggles.Count; i++) {
                if (i == index) {
                    m_toggles[i].Decide();
                } else {
                    m_toggles[i].Cancel();
                }
            }

            // A toggle with UseForceDecide leaves IsDecide false, so it can be decided again at
            // once. Any other toggle blocks further decides until Cancel or OnEnabled.
            if (m_toggles[index].UseForceDecide == false) {
                IsDecide = true;
            }
        }

        public void Cancel() {
            IsDecide = false;
        }

        /// <summary>
        /// Unlike the other move methods, this skips the m_blockInput check.
        /// </summary>
        public void Move(int changedIndex) {
            OnMove(changedIndex);
        }

        public void MoveUp() {
            if (m_blockInput) {
                return;
            }

            // Example with 4 toggles: moving up from 0 wraps to 3 when IsCirculate is set.
            // Otherwise the index stays 0 and OnMove does nothing.
            int changedIndex = SelectedIndex - 1;
            if (changedIndex < 0) {
                if (IsCirculate) {
                    changedIndex = m_toggles.Count - 1;
                } else {
                    changedIndex = 0;
                }
            }

            OnMove(changedIndex);
        }

        public void MoveDown() {
            if (m_blockInput) {
                return;
            }

            // Example with 4 toggles: moving down from 3 wraps to 0 when IsCirculate is set, and
            // otherwise stays at 3.
            int changedIndex = SelectedIndex + 1;
            if (changedIndex > (m_toggles.Count - 1)) {
                if (IsCirculate) {
                    changedIndex = 0;
                } else {
                    changedIndex = m_toggles.Count - 1;
                }
            }

            OnMove(changedIndex);
        }

        public void MoveHorizontal(bool isPlus) {
            if (m_blockInput) {
                return;
            }

            int changedIndex = SelectedIndex;
            if (isPlus) {
                // Clamped, so it never wraps, whatever IsCirculate says.
                changedIndex = Mathf.Clamp(SelectedIndex + 1, 0, m_toggles.Count - 1);
            } else {
                changedIndex = Mathf.Clamp(SelectedIndex - 1, 0, m_toggles.Count - 1);
            }

            OnMove(changedIndex);
        }

        public void MoveVertical(bool isPlus) {
            if (m_blockInput) {
                return;
            }

            int changedIndex = SelectedIndex;
            if (isPlus) {
                // Steps by 2 and clamps. Example with 4 toggles from index 1: plus gives 3, and
                // minus clamps -1 to 0.
                changedIndex = Mathf.Clamp(SelectedIndex + 2, 0, m_toggles.Count - 1);
            } else {
                changedIndex = Mathf.Clamp(SelectedIndex - 2, 0, m_toggles.Count - 1);
            }

            OnMove(changedIndex);
        }

        private void OnMove(int changedIndex) {
            if (changedIndex != SelectedIndex) {
                Select(changedIndex);

                // The constant is 0.2, so the lockout always starts; this check only matters if
                // the constant is set to 0.
                if (!Mathf.Approximately(INPUT_WAIT_TIME, 0.0f)) {
                    StartXCoroutine(ProcessWaitInput());
                }
            }
        }

        private IEnumerator ProcessWaitInput() {
            // Moves that arrive during the wait are dropped, not queued.
            m_blockInput = true;
            yield return new WaitForSecondsRealtime(INPUT_WAIT_TIME);
            m_blockInput = false;
        }

        public int GetToggleCount() {
            return m_toggles.Count;
        }
    }
}
