/*
 * One row of the risk trait description list. It draws Number as red pixel digits across a tens
 * image and a ones image, and shows the description of the risk trait stored at index Number - 1.
 * SetNumber followed by SetRedNumber draws the digits; Refresh looks up the trait and shows or
 * hides the row.
 */
using UnityEngine;

namespace ObmeRix.UI {
    public class UIDangerLevelDesc : XBehaviour {
        public UCBaseImage Degree10Image;
        public UCBaseImage Degree1Image;

        public UCBaseText DescText;
        public int Number;
        public bool IsBlockHide = false;
        public bool IsSelected = false;

        public override void AutoGetComponents() {
            DescText = GetComponentInChildren<UCBaseText>();
            Degree10Image = this.FindComponent<UCBaseImage>("RiskTrait Desc Text/Degree10 Image");
            Degree1Image = this.FindComponent<UCBaseImage>("RiskTrait Desc Text/Degree1 Image");
        }

        public override void AutoSetting() {
            SetRedNumber();
        }

        public void SetNumber(int number) {
            Number = number;
        }

        /// <summary>
        /// Example: Number 12 gives a tens digit of FloorToInt(1.2) = 1 and a ones digit of 12 % 10
        /// = 2. For Number 9 or less, the tens image is disabled and the ones image shows Number
        /// itself.
        /// </summary>
        public void SetRedNumber() {
            if (Degree10Image != null) {
                if (Number > 9) {
                    int digit = Mathf.FloorToInt(Number * 0.1f);
                    Degree10Image.SetSprite(SpriteEx.GetPixelNumberSprite(SpriteEx.PixelNumberColor.Red, digit));
                    Degree10Image.SetEnabled(true);
                }
                else {
                    Degree10Image.SetEnabled(false);
                }
            }

            if (Degree1Image != null) {
                if (Number > 9) {
                    int digit = (Number % 10);
                    Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(SpriteEx.PixelNumberColor.Red, digit));
                }
                else {
                    Degree1Image.SetSprite(SpriteEx.GetPixelNumberSprite(SpriteEx.PixelNumberColor.Red, Number));
                }
            }
        }

        /// <summary>
        /// A TID of 0 means no trait is set at that slot. The row then hides, unless IsBlockHide
        /// keeps it visible with its old text.
        /// </summary>
        public void Refresh() {
            LevelData riskTrait = GameApp.data.stage.FindRiskTraitWithIndex(Number - 1);
            if (riskTrait.TID == 0) {
                if (IsBlockHide) {
                    SetActive(true);
                }
                else {
                    SetActive(false);
                }
                return;
            }

            SetActive(true);
            string description = StringGetter.GetRiskTraitSelectedDesc(riskTrait.TID, riskTrait.Level);

            // An empty description keeps the previous text rather than clearing it.
            if (!string.IsNullOrEmpty(description)) {
                SetText(description);
            }
        }

        private void SetText(string description) {
            if (DescText != null) {
                DescText.SetText(description);
            }
        }
    }
} // end namespace ObmeRix.UI
