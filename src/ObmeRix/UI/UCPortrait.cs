/*
 * Draws a character portrait from three parts: an icon sprite, a localized name and a tinted
 * frame. AutoSetting picks the character in a fixed order: the player's current character if
 * UsePlayerCharacterName is set, then the CharacterName enum, then CharacterNameString. Both Setup
 * overloads pass the same name string to SetIcon, SetText and the frame color step. When
 * UseFrameColor is off, the frame is painted white. Each part is skipped when its image or text
 * reference is null, so a prefab can leave any part out.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI {
    public class UCPortrait : XBehaviour {
        public bool UsePlayerCharacterName;
        public bool UseFrameColor;
        public CharacterNames CharacterName;
        public string CharacterNameString;

        [Space]
        public UCBaseImage Icon;
        public UCBaseImage Frame;
        public UCBaseText NameText;

        private const string kPortraitNameFormat = "portrait_{0}";

        /// <summary>
        /// UsePlayerCharacterName wins even when the other two fields are set. If nothing is set,
        /// the portrait keeps whatever it showed before.
        /// </summary>
        public override void AutoSetting() {
            if (UsePlayerCharacterName) {
                Setup(GameApp.data.character.CurrentCharacterName);
            }
            else if (CharacterName != CharacterNames.None) {
                Setup(CharacterName);
            }
            else if (!string.IsNullOrEmpty(CharacterNameString)) {
                Setup(CharacterNameString);
            }
        }

        public override void AutoGetComponents() {
            Icon = this.FindComponent<UCBaseImage>("Icon Image");
            Frame = this.FindComponent<UCBaseImage>("Frame Image");
            NameText = this.FindComponent<UCBaseText>("Name Text");
        }

        public void Setup() {
            Setup(GameApp.data.character.CurrentCharacterName);
        }

        /// <summary>
        /// CharacterNames.None is ignored and leaves the previous portrait in place. ToString gives
        /// the enum member name, and that name must match the GetFrameColor cases, the sprite name
        /// and the string key.
        /// </summary>
        public void Setup(CharacterNames characterName) {
            if (characterName != CharacterNames.None) {
                SetIcon(characterName.ToString());
                SetText(characterName.ToString());

                if (UseFrameColor) {
                    ColorNames color = GetFrameColor(characterName.ToString());
                    SetFrameColor(color);
                }
                else {
                    SetFrameColor(Color.white);
                }
            }
        }

        /// <summary>
        /// A null or empty name is ignored. The name is used with its case intact for the frame
        /// color and the string key, but it is lowercased for the sprite.
        /// </summary>
        public void Setup(string characterName) {
            if (!string.IsNullOrEmpty(characterName)) {
                SetIcon(characterName);
                SetText(characterName);

                if (UseFrameColor) {
                    ColorNames color = GetFrameColor(characterName.ToString());
                    SetFrameColor(color);
                }
                else {
                    SetFrameColor(Color.white);
                }
            }
        }

        protected void SetIcon(string characterName) {
            if (Icon != null) {
                // For example, "Darcy" loads the sprite "portrait_darcy".
                string spriteName = string.Format(kPortraitNameFormat, characterName.ToString().ToLower());
                Icon.SetSprite(ResourcesManager.LoadSprite(spriteName));
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Any other name returns None, and
        /// SetFrameColor(ColorNames) then leaves the frame untouched rather than painting it white.
        /// </summary>
        protected ColorNames GetFrameColor(string characterName) {
            switch (characterName) {
                case "Kill":
                    return ColorNames.PortraitKill;
                case "Darcy":
                    return ColorNames.PortraitDarcy;
                case "Jenny":
                    return ColorNames.PortraitJenny;
                case "Zett":
                    return ColorNames.PortraitZett;
                case "Drone":
                    return ColorNames.PortraitDrone;
                case "Armstrong":
                    return ColorNames.PortraitArmstrong;
                case "Doctor":
                    return ColorNames.PortraitDoctor;
                case "Hank":
                    return ColorNames.PortraitHank;
                case "Haley":
                    return ColorNames.PortraitHaley;
                case "Honk":
                    return ColorNames.PortraitHonk;
                case "Sophia":
                    return ColorNames.PortraitSophia;
                case "Jack":
                    return ColorNames.PortraitJack;
                case "Rio":
                    return ColorNames.PortraitRio;
                case "Angela":
                    return ColorNames.PortraitAngela;
                case "Django":
                    return ColorNames.PortraitDjango;
                case "EO":
                    return ColorNames.PortraitEO;
                case "UncleMax":
                    return ColorNames.PortraitUncleMax;
            }
            return ColorNames.None;
        }

        /// <summary>
        /// A None color, or a color with no data entry, leaves the frame's current color in place.
        /// </summary>
        protected void SetFrameColor(ColorNames colorName) {
            if (colorName != ColorNames.None) {
                ColorData colorData = JsonDataManager.FindColorDataClone(colorName);
                if (colorData != null) {
                    SetFrameColor(colorData.Color);
                }
            }
        }

        protected void SetFrameColor(Color color) {
            if (Frame != null) {
                Frame.SetColor(color);
            }
        }

        protected void SetText(string characterName) {
            if (NameText != null) {
                // The key keeps the name's case, so "Darcy" gives "Speaker_Name_Darcy".
                string key = string.Format("Speaker_Name_{0}", characterName.ToString());
                NameText.SetTextByStringKey(key);
            }
        }
    }
} // end namespace ObmeRix.UI
