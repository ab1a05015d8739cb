/*
 * Drives one HUD slot for a player action: attack, skill, dash, sub weapon or hyper core. Setup
 * runs in one of two modes chosen by IsEnhance. An enhance slot resolves an enhancement name at
 * EnhanceIndex and shows its icon or hides itself. A normal slot refreshes mana cost, grade frame,
 * core level and icon, then hands its cooldown bar to the player's attack or core system. When
 * that bar completes it calls StartIconEffect, which punches the icon scale and fades a highlight.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class HUDPlayerAttackItem : XBehaviour
    {
        /// <summary>
        /// When true, Setup only shows an enhancement icon and skips mana, grade, level and
        /// cooldown. EnhanceIndex picks which entry of the enhancement list to show and must be
        /// below the list's length for anything to be chosen.
        /// </summary>
        public bool IsEnhance;
        public int EnhanceIndex;

        public UCBaseImage IconImage;
        public UCBaseImage IconEffectImage;
        public UCBaseImage CoverImage;
        public UCBaseImage FrameImage;
        public UCBaseImage LevelBackgroundImage;
        public UCBaseImage LevelFrameImage;
        public UCBaseText LevelText;
        public UCBaseText ManaCostText;
        public GameObject LevelGroup;
        public UICooldownProgressBar CooldownProgressbar;

        private int manaCost;
        /// <summary>
        /// Persists between calls: SetEnhance writes it only when a list has an entry at
        /// EnhanceIndex, so otherwise it keeps its previous value, starting from the enum's
        /// default.
        /// </summary>
        private EnhanceNames enhanceName;

        /// <summary>
        /// Binds the slot's child widgets by hierarchy path; LevelGroup and CooldownProgressbar are
        /// not bound here and are left to the inspector.
        /// </summary>
        public override void AutoGetComponents()
        {
            IconImage = this.FindComponent<UCBaseImage>("#Icon Group/Icon Mask/Icon");
            IconEffectImage = this.FindComponent<UCBaseImage>("#Icon Group/Icon Effect");
            CoverImage = this.FindComponent<UCBaseImage>("#Icon Group/Icon Cover");
            FrameImage = this.FindComponent<UCBaseImage>("#Icon Group/Icon Frame");
            LevelBackgroundImage = this.FindComponent<UCBaseImage>("#Level Group/Level Background");
            LevelFrameImage = this.FindComponent<UCBaseImage>("#Level Group/Level Frame");
            LevelText = this.FindComponent<UCBaseText>("#Level Group/Level Text");
            ManaCostText = this.FindComponent<UCBaseText>("#Text Group/ManaCost Text");
        }

        /// <summary>
        /// Enhance slots return early once visibility is decided. Normal slots register the
        /// completion callback first, so it is set even when no player exists and
        /// SetCooldownProgressBar returns early.
        /// </summary>
        public void Setup(PlayerAttackTypes playerAttack)
        {
            if (IsEnhance)
            {
                SetEnhance(playerAttack);

                if (enhanceName == EnhanceNames.None)
                {
                    SetActive(false);
                    return;
                }

                RefreshEnhanceIconImage();
                SetActive(true);
                return;
            }

            SetProgressBarCompletedEvent();

            RefreshManaCost(playerAttack);
            RefreshGrade(playerAttack);
            RefreshCoreLevel(playerAttack);
            RefreshIconImage(playerAttack);

            SetCooldownProgressBar(playerAttack);
        }

        #region IconImage

        /// <summary>
        /// Recomputes manaCost from the attack entity mapped from the slot type; with no player or
        /// attack system it returns and leaves text, color and cover as they were. A cost of 0 or
        /// less clears the text and hides the cover. Otherwise the text shows the cost and TryUse's
        /// result picks the look: success gives blue text and no cover, failure gives red text and
        /// the cover. For example, when TryUse(30) fails the slot shows a red 30 under the cover.
        /// </summary>
        public void RefreshManaCost(PlayerAttackTypes playerAttack)
        {
            manaCost = 0;

            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            if (CharacterManager.playerCharacter.attackSystem == null)
            {
                return;
            }

            CharacterAttackTypes attackType = ConvertTypeToCharacterAttackType(playerAttack);
            AttackEntity attackEntity = CharacterManager.playerCharacter.attackSystem.GetAttackEntity(attackType);
            if (attackEntity != null)
            {
                manaCost = attackEntity.GetManaCost();
            }

            if (manaCost <= 0)
            {
                ResetManaCostText();
                SetActiveCover(false);
                return;
            }

            if (CharacterManager.playerCharacter.MyVital.mana.TryUse(manaCost))
            {
                SetManaCostText(manaCost.ToString());
                SetManaCostTextColor(ColorEx.HexToColor("0078FF", 1f));
                SetActiveCover(false);
            }
            else
            {
                SetManaCostText(manaCost.ToString());
                SetManaCostTextColor(ColorEx.HexToColor("FF0000", 1f));
                SetActiveCover(true);
            }
        }

        /// <summary>
        /// Grade comes from the core equipped for this slot's core method; that one grade drives
        /// the icon frame, the level background and the level frame color.
        /// </summary>
        private void RefreshGrade(PlayerAttackTypes playerAttack)
        {
            CoreAttackMethods coreAttack = ConvertTypeToCoreAttackMethod(playerAttack);
            GradeNames grade = CoreEx.GetMyCoreGrade(coreAttack);

            if (FrameImage != null)
            {
                FrameImage.SetGradeIconFrame(grade);
            }

            if (LevelBackgroundImage != null)
            {
                LevelBackgroundImage.SetGradeBackground(grade);
            }

            if (LevelFrameImage != null)
            {
                LevelFrameImage.SetColor(grade.ToColor());
            }
        }

        /// <summary>
        /// The level group is toggled only in play mode, shown when level is above 0, so in the
        /// editor it keeps its authored state; the text is set for any level, including 0.
        /// </summary>
        private void RefreshCoreLevel(PlayerAttackTypes playerAttack)
        {
            CoreAttackMethods coreAttack = ConvertTypeToCoreAttackMethod(playerAttack);
            int level = GameApp.data.core.GetCoreLevel(coreAttack);

            if (LevelGroup != null)
            {
                if (Application.isPlaying)
                {
                    LevelGroup.SetActive(level > 0);
                }
            }

            if (LevelText != null)
            {
                LevelText.SetText(StringGetter.GetLevel(level));
            }
        }

        /// <summary>
        /// Picks the icon in priority order. First comes a core found for this slot's own core
        /// method. For Attack or Skill with none, it uses the Weapon core's icon drawn for that
        /// method, else the plain weapon or skill icon. Dash and SubWeapon use an icon keyed by
        /// weapon and character. A Core slot without an Active core, or any lookup returning null,
        /// leaves the current sprite in place.
        /// </summary>
        private void RefreshIconImage(PlayerAttackTypes playerAttack)
        {
            if (IconImage != null)
            {
                Sprite textureAsset = null;

                CoreAttackMethods coreMethod = ConvertTypeToCoreAttackMethod(playerAttack);
                XCore core = GameApp.data.core.Find(coreMethod);
                if (core != null)
                {
                    textureAsset = SpriteEx.GetCoreIcon(GameApp.data.weapon.CurrentWeaponName, core.Name, coreMethod);
                }
                else if (playerAttack == PlayerAttackTypes.Attack)
                {
                    core = GameApp.data.core.Find(CoreAttackMethods.Weapon);
                    if (core != null)
                    {
                        textureAsset = SpriteEx.GetCoreIcon(GameApp.data.weapon.CurrentWeaponName, core.Name, CoreAttackMethods.Attack);
                    }
                    else
                    {
                        textureAsset = SpriteEx.GetWeaponIcon(GameApp.data.weapon.CurrentWeaponName);
                    }
                }
                else if (playerAttack == PlayerAttackTypes.Skill)
                {
                    core = GameApp.data.core.Find(CoreAttackMethods.Weapon);
                    if (core != null)
                    {
                        textureAsset = SpriteEx.GetCoreIcon(GameApp.data.weapon.CurrentWeaponName, core.Name, CoreAttackMethods.Skill);
                    }
                    else
                    {
                        textureAsset = SpriteEx.GetSkillIcon(GameApp.data.weapon.CurrentWeaponName);
                    }
                }
                else if (playerAttack == PlayerAttackTypes.Dash)
                {
                    textureAsset = SpriteEx.GetDashIcon(GameApp.data.weapon.CurrentWeaponName, GameApp.data.character.CurrentCharacterName);
                }
                else if (playerAttack == PlayerAttackTypes.SubWeapon)
                {
                    textureAsset = SpriteEx.GetSubWeaponIcon(GameApp.data.weapon.CurrentWeaponName, GameApp.data.character.CurrentCharacterName);
                }

                if (textureAsset != null)
                {
                    IconImage.SetSprite(textureAsset);
                }
            }
        }

        /// <summary>
        /// Fills enhanceName from the first enhancement list for the slot's attack method. Attack
        /// tries NormalAttack and falls back to ChargeAttack, Skill and SubWeapon each read one
        /// list, and Core or other types set nothing.
        /// </summary>
        private void SetEnhance(PlayerAttackTypes playerAttack)
        {
            EnhanceNames[] enhanceNames = null;

            switch (playerAttack)
            {
                case PlayerAttackTypes.Attack:
                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.NormalAttack);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        enhanceName = enhanceNames[EnhanceIndex];
                        return;
                    }

                    // 차징 어택 : 무기 공격 강화
                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.ChargeAttack);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        enhanceName = enhanceNames[EnhanceIndex];
                        return;
                    }
                    break;
                case PlayerAttackTypes.Skill:
                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.SkillAttack);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        enhanceName = enhanceNames[EnhanceIndex];
                        return;
                    }
                    break;
                case PlayerAttackTypes.Dash:
                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.Dash);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        // No return here: the DashAttack check below still runs and replaces this
                        // value whenever it finds an entry at EnhanceIndex.
                        enhanceName = enhanceNames[EnhanceIndex];
                    }

                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.DashAttack);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        enhanceName = enhanceNames[EnhanceIndex];
                        return;
                    }
                    break;
                case PlayerAttackTypes.SubWeapon:
                    enhanceNames = GameApp.data.enhance.FindFirst(AttackMethods.SubWeaponAttack);
                    if (enhanceNames != null && enhanceNames.Length > EnhanceIndex)
                    {
                        enhanceName = enhanceNames[EnhanceIndex];
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects enhanceName to resolve in the weapon enhance data, since the returned data is
        /// read without a null check.
        /// </summary>
        private void RefreshEnhanceIconImage()
        {
            if (IconImage != null)
            {
                WeaponEnhanceData enhanceData = JsonDataManager.FindWeaponEnhanceDataClone(enhanceName);
                Sprite sprite = SpriteEx.GetWeaponEnhanceTexutre(enhanceData.WeaponName, enhanceData.Name);
                IconImage.SetSprite(sprite);
            }
        }
        #endregion IconImage

        #region CooldownProgressbar
        /// <summary>
        /// Wires the cooldown bar to the live player and does nothing when there is none. The four
        /// attack types share the attack system's bar and ammo text, keyed by the converted
        /// CharacterAttackTypes. The Core slot uses the hyper core bar and sets its callback only
        /// when a core system exists.
        /// </summary>
        private void SetCooldownProgressBar(PlayerAttackTypes playerAttack)
        {
            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            switch (playerAttack)
            {
                case PlayerAttackTypes.Attack:
                case PlayerAttackTypes.Skill:
                case PlayerAttackTypes.Dash:
                case PlayerAttackTypes.SubWeapon:
                    CharacterAttackTypes attackType = ConvertTypeToCharacterAttackType(playerAttack);
                    if (CharacterManager.playerCharacter.attackSystem != null)
                    {
                        CharacterManager.playerCharacter.attackSystem.SetCooldownProgressBar(attackType, CooldownProgressbar);
                    }

                    if (CharacterManager.playerCharacter.ammoSystem != null)
                    {
                        CharacterManager.playerCharacter.ammoSystem.SetAmmoText(attackType);
                    }

                    SetProgressBarCompletedEvent();
                    break;
                case PlayerAttackTypes.Core:
                    if (CharacterManager.playerCharacter.coreSystem != null)
                    {
                        CharacterManager.playerCharacter.coreSystem.SetHyperCoreCooldownProgressbar(CooldownProgressbar);
                        SetProgressBarCompletedEvent();
                    }
                    break;
            }
        }

        /// <summary>
        /// StartIconEffect is the completion callback, so the icon pulses when the bound cooldown
        /// bar reports completion.
        /// </summary>
        private void SetProgressBarCompletedEvent()
        {
            if (CooldownProgressbar != null)
            {
                CooldownProgressbar.SetCompletedEvent(StartIconEffect);
            }
        }
        #endregion CooldownProgressbar

        #region ManaCost
        private void ResetManaCostText()
        {
            if (ManaCostText != null)
            {
                ManaCostText.ResetText();
            }
        }

        private void SetManaCostText(string content)
        {
            if (ManaCostText != null)
            {
                ManaCostText.SetText(content);
            }
        }

        private void SetManaCostTextColor(Color color)
        {
            if (ManaCostText != null)
            {
                ManaCostText.SetColor(color);
            }
        }
        #endregion ManaCost

        #region Cover
        private void SetActiveCover(bool value)
        {
            if (CoverImage != null)
            {
                CoverImage.SetActive(value);
            }
        }
        #endregion Cover

        #region IconEffect
        /// <summary>
        /// Scale punch plus a highlight reset to full alpha and then faded out over 0.5 seconds;
        /// setting alpha first lets each completion restart the flash from fully visible.
        /// </summary>
        public void StartIconEffect()
        {
            PunchScaleShort1Rewind();

            if (IconEffectImage != null)
            {
                IconEffectImage.SetAlpha(1f);
                IconEffectImage.FadeOut(0.5f);
            }
        }
        #endregion IconEffect

        /// <summary>
        /// Core maps to HyperCore here but to Active in the core-method conversion below. Any
        /// unlisted value yields None, which callers pass on unchanged.
        /// </summary>
        private CharacterAttackTypes ConvertTypeToCharacterAttackType(PlayerAttackTypes playerAttack)
        {
            switch (playerAttack)
            {
                case PlayerAttackTypes.Attack: return CharacterAttackTypes.Attack;
                case PlayerAttackTypes.Skill: return CharacterAttackTypes.Skill;
                case PlayerAttackTypes.Dash: return CharacterAttackTypes.Dash;
                case PlayerAttackTypes.SubWeapon: return CharacterAttackTypes.SubWeapon;
                case PlayerAttackTypes.Core: return CharacterAttackTypes.HyperCore;
            }

            return CharacterAttackTypes.None;
        }

        private CoreAttackMethods ConvertTypeToCoreAttackMethod(PlayerAttackTypes playerAttack)
        {
            switch (playerAttack)
            {
                case PlayerAttackTypes.Attack: return CoreAttackMethods.Attack;
                case PlayerAttackTypes.Skill: return CoreAttackMethods.Skill;
                case PlayerAttackTypes.Dash: return CoreAttackMethods.Dash;
                case PlayerAttackTypes.SubWeapon: return CoreAttackMethods.SubWeapon;
                case PlayerAttackTypes.Core: return CoreAttackMethods.Active;
            }

            return CoreAttackMethods.None;
        }
    }
}
