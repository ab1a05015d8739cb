/*
 * Builds a tooltip for one player action (normal and charge attack, skill, dash or sub-weapon)
 * from the current weapon, character, enhancements and cores in GameApp.data. Setup resets the
 * background size, composes the text in a shared StringBuilder, sets it, moves the panel depending
 * on whether any enhancement was listed, then resizes the background and loads a weapon-specific
 * sprite. Each section is a colour-tagged bracketed title line followed by a description. The
 * panel hides itself on start and rebuilds on every Show.
 */
using System.Text;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UIPlayerAttackDetails : XBehaviour
    {
        /// <summary>
        /// Chooses both the text builder and the background sprite. A value other than the four
        /// handled types produces empty text and leaves the sprite unchanged.
        /// </summary>
        public PlayerAttackTypes Type;
        public UCBaseImage Background;
        public UCBaseText DetailsText;
        public UITextBackground TextBackground;

        /// <summary>
        /// One builder is reused for every rebuild and cleared at the start of GetDetails.
        /// </summary>
        private readonly StringBuilder stringBuilder = new StringBuilder();

        /// <summary>
        /// Reset at the start of each build and set by any builder that appends an enhancement
        /// entry; SetAnchoredPosition reads it.
        /// </summary>
        private bool isContainsEnhance;

        //=====================================================================
        // 유니티 명세
        //=====================================================================

        public override void AutoGetComponents()
        {
            Background = this.FindComponent<UCBaseImage>("Background");
            DetailsText = this.FindComponent<UCBaseText>("Details Text");

            TextBackground = GetComponent<UITextBackground>();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The panel starts hidden until Show is called.
            Hide();
        }

        //=====================================================================
        // 구현
        //=====================================================================

        public void Show()
        {
            SetActive(true);
            // Setup runs on every Show, so the text reflects the data at the moment it appears.
            Setup();
        }

        public void Hide()
        {
            SetActive(false);
        }

        //=====================================================================
        // 지원
        //=====================================================================

        public void Setup()
        {
            // ResetBackgroundSize runs before the text is set and ResizeBackground after it, so
            // the background is sized from the new content rather than the previous one.
            ResetBackgroundSize();

            string details = GetDetails();
            SetDetailText(details);

            SetAnchoredPosition();

            ResizeBackground();
            RefreshBackgroundSprite();
        }

        private string GetDetails()
        {
            stringBuilder.Clear();

            isContainsEnhance = false;

            // Attack shows the normal section and then the charge section in one text.
            if (Type == PlayerAttackTypes.Attack)
            {
                SetNormalDetails();
                SetChargeDetails();
            }
            else if (Type == PlayerAttackTypes.Skill)
            {
                SetSkillDetails();
            }
            else if (Type == PlayerAttackTypes.Dash)
            {
                SetDashDetails();
            }
            else if (Type == PlayerAttackTypes.SubWeapon)
            {
                SetSubWeaponDetails();
            }

            return stringBuilder.ToString();
        }

        private void SetNormalDetails()
        {
            // When ContainsChanged reports true for the normal attack, the base title and weapon
            // description are left out and only enhancement entries appear.
            if (GameApp.data.enhance.ContainsChanged(AttackMethods.NormalAttack) == false)
            {
                stringBuilder.AppendLine(GetCommandName(CommandNames.Attack));
                stringBuilder.AppendLine(StringGetter.GetWeaponDesc(GameApp.data.weapon.CurrentWeaponName));
            }

            EnhanceNames[] attackEnhances = GameApp.data.enhance.Find(AttackMethods.NormalAttack);
            if (attackEnhances == null || attackEnhances.Length <= 0)
            {
                return;
            }

            // None entries are skipped. Every other entry adds a title line and a description
            // line, both ending in a line break, so the charge section starts on a new line.
            for (int i = 0; i < attackEnhances.Length; ++i)
            {
                if (attackEnhances[i] == EnhanceNames.None)
                {
                    continue;
                }

                stringBuilder.AppendLine(GetEnhanceName(CommandNames.Attack, attackEnhances[i]));
                stringBuilder.AppendLine(StringGetter.GetEnhanceDesc(attackEnhances[i]));

                isContainsEnhance = true;
            }
        }

        private void SetChargeDetails()
        {
            if (GameApp.data.enhance.ContainsChanged(AttackMethods.ChargeAttack) == false)
            {
                stringBuilder.AppendLine(GetCommandName(CommandNames.ChargeAttack));
                // Append rather than AppendLine, so the text has no trailing break when no
                // enhancement follows.
                stringBuilder.Append(StringGetter.GetWeaponCharge(GameApp.data.weapon.CurrentWeaponName));
            }

            EnhanceNames[] attackEnhances = GameApp.data.enhance.Find(AttackMethods.ChargeAttack);

            if (attackEnhances == null || attackEnhances.Length <= 0)
            {
                return;
            }

            // Separates the base text from the first enhancement; it is written whenever
            // enhancements exist, even if the base text was left out.
            stringBuilder.AppendLine();

            for (int i = 0; i < attackEnhances.Length; ++i)
            {
                if (attackEnhances[i] == EnhanceNames.None)
                {
                    continue;
                }

                stringBuilder.AppendLine(GetEnhanceName(CommandNames.ChargeAttack, attackEnhances[i]));

                stringBuilder.Append(StringGetter.GetEnhanceDesc(attackEnhances[i]));

                isContainsEnhance = true;

                // Breaks go only between entries; for example, three entries get breaks after the
                // first and second but not after the third.
                if (i < attackEnhances.Length - 1)
                {
                    stringBuilder.AppendLine();
                }
            }
        }

        private void SetSkillDetails()
        {
            // The changed flag is kept so the separator below is written only when the base skill
            // text was appended.
            bool changed = GameApp.data.enhance.ContainsChanged(AttackMethods.SkillAttack);
            if (changed == false)
            {
                stringBuilder.AppendLine(GetCommandName(CommandNames.Skill));
                stringBuilder.Append(StringGetter.GetWeaponSkill(GameApp.data.weapon.CurrentWeaponName));
            }

            EnhanceNames[] enhances = GameApp.data.enhance.Find(AttackMethods.SkillAttack);
            if (enhances == null || enhances.Length <= 0)
            {
                return;
            }

            if (changed == false)
            {
                stringBuilder.AppendLine();
            }

            for (int i = 0; i < enhances.Length; ++i)
            {
                if (enhances[i] == EnhanceNames.None)
                {
                    continue;
                }

                stringBuilder.AppendLine(GetEnhanceName(CommandNames.Skill, enhances[i]));

                stringBuilder.Append(StringGetter.GetEnhanceDesc(enhances[i]));

                isContainsEnhance = true;

                if (i < enhances.Length - 1)
                {
                    stringBuilder.AppendLine();
                }
            }
        }

        private void SetDashDetails()
        {
            // Dash always shows its base text, since there is no ContainsChanged check here.
            stringBuilder.AppendLine(GetCommandName(CommandNames.Dash));
            stringBuilder.Append(StringGetter.GetWeaponDash(GameApp.data.weapon.CurrentWeaponName));

            EnhanceNames[] enhances = GameApp.data.enhance.Find(AttackMethods.DashAttack);
            if (enhances == null || enhances.Length <= 0)
            {
                return;
            }

            stringBuilder.AppendLine();

            for (int i = 0; i < enhances.Length; ++i)
            {
                if (enhances[i] == EnhanceNames.None)
                {
                    continue;
                }

                stringBuilder.AppendLine(GetEnhanceName(CommandNames.Dash, enhances[i]));

                stringBuilder.Append(StringGetter.GetEnhanceDesc(enhances[i]));

                isContainsEnhance = true;

                if (i < enhances.Length - 1)
                {
                    stringBuilder.AppendLine();
                }
            }
        }

        private void SetSubWeaponDetails()
        {
            // With no sub-weapon core, or one whose TID is 0, the character's default sub-weapon
            // text is shown. Otherwise the core's name, coloured by its type, is shown with a
            // description filled from its TID, grade and level.
            Data.XCore core = GameApp.data.core.Find(CoreAttackMethods.SubWeapon);
            if (core == null || core.TID == 0)
            {
                stringBuilder.AppendLine(GetCommandName(CommandNames.SubWeapon));
                stringBuilder.Append(StringGetter.GetSubWeapon(GameApp.data.character.CurrentCharacterName));
            }
            else
            {
                stringBuilder.AppendLine(GetCoreName(core.Name, core.GetCoreType()));
                float[] values = CoreEx.GetValuesForString(core.TID, core.Grade, core.Level);
                stringBuilder.Append(StringGetter.GetCoreDesc(core.Name, values));
            }
        }

        private string GetCommandName(CommandNames commandName)
        {
            string result = StringGetter.GetCommandName(commandName);
            // Wraps the name in brackets inside a fixed colour tag; for example, a name X becomes
            // <color=#FE9C00>[X]</color>.
            return string.Format("<color=#FE9C00>[{0}]</color>", result);
        }

        private string GetCoreName(CoreNames coreName, CoreTypes coreType)
        {
            string result = StringGetter.GetCoreName(coreName);
            string color = ColorEx.ToTextHex(coreType);
            // The format indices are swapped: {1} takes the colour hex and {0} the name.
            return string.Format("<color=#{1}>[{0}]</color>", result, color);
        }

        private string GetEnhanceName(CommandNames commandName, EnhanceNames enhanceName)
        {
            string stringCommandName = StringGetter.GetCommandName(commandName);
            string stringEnhanceName = StringGetter.GetEnhanceName(enhanceName);
            // Enhancement titles show both names as [command:enhancement] in the same colour as
            // command titles.
            return string.Format("<color=#FE9C00>[{0}:{1}]</color>", stringCommandName, stringEnhanceName);
        }

        private void SetDetailText(string content)
        {
            if (DetailsText != null)
            {
                DetailsText.SetText(content);
            }
        }

        private void SetAnchoredPosition()
        {
            // With an enhancement listed, the panel shifts 100 units right; the y of 30 is the
            // same in both cases.
            if (isContainsEnhance)
            {
                rectTransform.anchoredPosition = new Vector2(100f, 30f);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(0f, 30f);
            }
        }

        private void ResetBackgroundSize()
        {
            if (TextBackground != null)
            {
                TextBackground.ResetBackgroundSize();
            }
        }

        private void ResizeBackground()
        {
            if (TextBackground != null)
            {
                TextBackground.ResizeBackground();
            }
        }

        private void RefreshBackgroundSprite()
        {
            if (Background != null)
            {
                string weaponString = null;

                // Attack and Skill use the current weapon's lower-case name.
                if (Type == PlayerAttackTypes.Attack ||
                   Type == PlayerAttackTypes.Skill)
                {
                    weaponString = GameApp.data.weapon.CurrentWeaponName.ToLowerString();
                }

                else if (Type == PlayerAttackTypes.Dash ||
                        Type == PlayerAttackTypes.SubWeapon)
                {
                    // Dash and SubWeapon use "blade" when the Blade is equipped, and otherwise the
                    // first weapon in the current character's data.
                    if (GameApp.data.weapon.CurrentWeaponName == WeaponNames.Blade)
                    {
                        weaponString = "blade";
                    }
                    else
                    {
                        Data.CharacterData records = Data.JsonDataManager.FindCharacterDataClone(GameApp.data.character.CurrentCharacterTID);
                        weaponString = records.Weapons[0].ToLowerString();
                    }
                }

                if (string.IsNullOrEmpty(weaponString) == false)
                {
                    // Uses the same "ui_weapon_details_{0}" key format as the weapon details
                    // panel's background.
                    Sprite sprite = SpriteEx.LoadSprite(string.Format("ui_weapon_details_{0}", weaponString));
                    Background.SetSprite(sprite);
                }
            }
        }
    }
}
