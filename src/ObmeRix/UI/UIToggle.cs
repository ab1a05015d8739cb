using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI {
    /// <summary>
    /// UIToggleGroup 의 항목 하나.
    /// 선택되면 토글이 켜지고 글자색이 바뀌며, 결정되면 결정 이미지가 표시된다.
    /// </summary>
    public class UIToggle : XBehaviour {
        public Toggle MyToggle;
        public UCBaseText Text;
        public UCBaseImage DecidedImage;

        // 결정해도 그룹이 결정 상태로 잠기지 않는다 (같은 항목을 다시 결정할 수 있음)
        public bool UseForceDecide;

        /// <summary>
        /// Fills references from this object and its children. OnInit repeats this only for fields
        /// still null, so inspector assignments are kept.
        /// </summary>
        public override void AutoGetComponents() {
            MyToggle = GetComponent<Toggle>();
            Text = GetComponentInChildren<UCBaseText>();
        }

        protected override void OnInit() {
            base.OnInit();

            if (MyToggle == null) {
                MyToggle = GetComponent<Toggle>();
            }

            if (Text == null) {
                Text = GetComponentInChildren<UCBaseText>();
            }
        }

        /// <summary> 선택 여부 변경 </summary>
        public void ChangeValue(bool isOn) {
            if (MyToggle != null) {
                MyToggle.isOn = isOn;
            }

            if (Text != null) {
                // Runs even without MyToggle, so the colour still follows the selection state.
                Text.RefreshSelectColor(isOn ? TextStates.Selected : TextStates.Enabled);
            }
        }

        /// <summary> 결정 </summary>
        public void Decide() {
            if (DecidedImage != null) {
                DecidedImage.SetActive(true);
            }
        }

        /// <summary> 결정 취소 </summary>
        public void Cancel() {
            if (DecidedImage != null) {
                DecidedImage.SetActive(false);
            }
        }
    }
}
