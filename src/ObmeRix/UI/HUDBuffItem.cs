/*
 * Drives one buff slot in the HUD. Each setter picks a sprite by joining a fixed prefix to the
 * lower-cased enum member name, or hides the matching Image when given None. The core symbol
 * setter also toggles a grayscale effect, so a slot without a core shows its buff icon grayed.
 * Deactivate clears every part through those same setters, while Activate only re-enables the icon
 * and cover Images.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class HUDBuffItem : XBehaviour {
        public int Index;

        [Header("#Buff")]
        public Image BuffIconImage;
        public _2dxFX_GrayScale ImageGrayScale;

        [Header("#Cover")]
        public Image CoverIconImage;

        [Header("#Core")]
        public Image CoreSymbolIconImage;

        [Header("#Level")]
        public UCBaseText LevelText;

        /// <summary>
        /// All three sprite setters reuse this builder, and each clears it first so one call's name
        /// never carries into the next.
        /// </summary>
        private readonly StringBuilder sb = new StringBuilder();

        public void SetBuffIconSprite(BuffNames buffName) {
            if (buffName == BuffNames.None) {
                BuffIconImage.enabled = false;
                return;
            }

            sb.Clear();
            sb.Append("buff_icon_");
            // Lower-casing the enum name means a member named Abc loads the sprite buff_icon_abc.
            sb.Append(buffName.ToString().ToLower());

            BuffIconImage.sprite = ResourcesManager.LoadSprite(sb.ToString());
            BuffIconImage.enabled = true;
        }

        public void SetBuffCoverSprite(GradeNames coreGrade) {
            if (coreGrade == GradeNames.None) {
                CoverIconImage.enabled = false;
                return;
            }

            sb.Clear();
            sb.Append("buff_cover_");
            sb.Append(coreGrade.ToString().ToLower());

            CoverIconImage.sprite = ResourcesManager.LoadSprite(sb.ToString());
            CoverIconImage.enabled = true;
        }

        public void SetBuffCoreSymbolSprite(CoreNames coreName) {
            if (coreName == CoreNames.None) {
                CoreSymbolIconImage.enabled = false;
                // With no core, the grayscale effect is switched on and kept updating, which grays
                // the slot.
                ImageGrayScale.enabled = true;
                ImageGrayScale.ActiveUpdate = true;
                return;
            }

            sb.Clear();
            sb.Append("buff_symbol_");
            sb.Append(coreName.ToString().ToLower());

            CoreSymbolIconImage.sprite = ResourcesManager.LoadSprite(sb.ToString());
            ImageGrayScale.ActiveUpdate = false;
            ImageGrayScale.enabled = false;
            // Dropping the material returns the buff icon to the default UI material after
            // grayscale is turned off.
            BuffIconImage.material = null;
            CoreSymbolIconImage.enabled = true;
        }

        public void SetLevel(int level) {
            // Level 0 means no level is shown. Any other value is formatted, so 5 becomes Lv5.
            if (level == 0) {
                LevelText.ResetText();
            } else {
                LevelText.SetText(string.Format("Lv{0}", level));
            }
        }

        /// <summary>
        /// Only the two Images are enabled, showing whatever sprites they last held. The core
        /// symbol and level are left as they are.
        /// </summary>
        public void Activate() {
            BuffIconImage.enabled = true;
            CoverIconImage.enabled = true;
        }

        public void Deactivate() {
            SetBuffIconSprite(BuffNames.None);
            SetBuffCoverSprite(GradeNames.None);
            SetBuffCoreSymbolSprite(CoreNames.None);
            SetLevel(0);
        }
    }
}
