/*
 * Shows a toggle's on/off state. On shows the check mark and tints the label yellow; off hides the
 * check mark and tints the label gray. Every linked GameObject is switched on or off to match.
 * Each toggle starts in the off state.
 */
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix.Develop {

    public class DevelopGUIToggle : XBehaviour {
        public UCBaseImage CheckMark;
        public UCBaseText Label;
        public GameObject[] LinkedObejcts;

        protected override void OnStart() {
            base.OnStart();

            Switch(false);
        }

        public void Switch(bool value) {
            if (CheckMark != null) {
                CheckMark.SetActive(value);
            }
            if (Label != null) {
                if (value == true) {
                    Label.SetColor(Color.yellow);
                }
                else {
                    Label.SetColor(Color.gray);
                }
            }

            // A null array or null entries are skipped, so empty inspector slots are allowed.
            if (LinkedObejcts != null) {
                for (int i = 0; i < LinkedObejcts.Length; i++) {
                    if (LinkedObejcts[i] != null) {
                        LinkedObejcts[i].SetActive(value);
                    }
                }
            }
        }
    }

}
