/*
 * Builds lowercase texture names from game enums and format constants, and loads the matching
 * sprites through ResourcesManager. Getter methods return the loaded Sprite. The Image extension
 * methods go through SetSprite, which assigns only when both the Image and the sprite are non-null
 * and otherwise leaves the old sprite in place. Pixel digits are slices of one atlas texture
 * indexed by color group, and dash and sub-weapon icons try a weapon-specific name before a
 * character one. Core icons read the core's type and attack method from JsonDataManager.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix
{
    //
    // 게임 요소의 아이콘과 스프라이트를 이름 규칙으로 찾아 ResourcesManager 로 불러옵니다.
    // 이름은 모두 소문자입니다. (gear_icon_{기어}, grade_background_{등급}, playerattack_icon_{무기}_weapon ...)
    //
    public static class SpriteEx
    {
        /// <summary>
        /// 픽셀 숫자 글꼴(ui_pixel_font)의 색 묶음. 값 = 묶음 순서 (한 묶음 11개: 1~9, 0, 쉼표)
        /// </summary>
        public enum PixelNumberColor
        {
            /// <summary>
            /// The values are group indices into the atlas, not a dense sequence; groups 2 and 3
            /// are reached only through the StackNames overload.
            /// </summary>
            White = 0,
            Red = 1,
            Purple = 4,
        }

        private const string kPixelFontTextureName = "ui_pixel_font";
        private const string kPixelFontSpriteNameFormat = "ui_pixel_font_{0}";
        /// <summary>
        /// Within a group, digits 1 to 9 sit at offsets 0 to 8, zero at 9 and the comma at 10; no
        /// method here selects the comma.
        /// </summary>
        private const int kPixelFontGroupSize = 11;

        private const string kGearIconTextureNameFormat = "gear_icon_{0}";
        private const string kGearPanelFrameTextureNameFormat = "gear_panel_frame_{0}";
        private const string kGradeBackgroundTextureNameFormat = "grade_background_{0}";
        private const string kGradeInlineTextureNameFormat = "grade_inline_{0}";
        private const string kGradeOutlineTextureNameFormat = "grade_outline_{0}";
        private const string kGradeIconFrameTextureNameFormat = "grade_icon_frame_{0}";
        private const string kCurrencyIconTextureNameFormat = "currency_icon_{0}";
        private const string kPixelCurrencyTextureNameFormat = "ui_pixel_currency_{0}";
        private const string kPlayerAttackIconTextureNameFormat = "playerattack_icon_{0}_{1}";
        private const string kCoreIconTextureNameFormat = "playerattack_icon_{0}_{1}_{2}";
        private const string kWeaponEnhanceTextureNameFormat = "weapon_lsymbol_{0}";
        private const string kWeaponEnhanceIconTextureNameFormat = "icon_{0}_{1}";
        private const string kWeaponPassiveIconTextureNameFormat = "weapon_passive_icon_{0}";
        private const string kCookingIconTextureNameFormat = "cooking_icon_{0}";
        private const string kTraitIconTextureNameFormat = "trait_icon_{0}";
        private const string kRiskTraitSkillTextureNameFormat = "risktrait_skill_{0}";
        private const string kRiskTraitAbilityTextureNameFormat = "risktrait_ability_{0}";

        /// <summary>
        /// All sprite loads in this class go through this wrapper except the pixel digits and the
        /// weapon-specific probe in LoadWeaponOrCharacterIcon.
        /// </summary>
        public static Sprite LoadSprite(string textureName)
        {
            return ResourcesManager.LoadSprite(textureName);
        }

        #region Pixel Number

        public static Sprite GetPixelNumberSprite(PixelNumberColor color, int number)
        {
            // Casting the enum gives the group number directly; for example, Purple selects group
            // 4.
            return GetPixelNumberSprite((int)color, number);
        }

        /// <summary>
        /// 스택 종류에 맞는 색의 픽셀 숫자 (ValueTypeEx.ToPriceSpriteStringStack 과 같은 묶음)
        /// </summary>
        public static Sprite GetPixelNumberSprite(StackNames stackName, int number)
        {
            // Stack names that are not listed keep group 0, the White group; the group 4 cases
            // share Purple's slice.
            int group = 0;
            switch (stackName)
            {
                case StackNames.Ignition:
                case StackNames.Executor:
                case StackNames.SniperAmmo3Bleeding:
                case StackNames.RazorBleeding:
                case StackNames.GigaDrillBleeding:
                    group = 2;
                    break;

                case StackNames.Frozen:
                    group = 3;
                    break;

                case StackNames.Odachi:
                case StackNames.RapidSlash:
                case StackNames.PoisonousMushroomPoisoning:
                    group = 4;
                    break;
            }
            return GetPixelNumberSprite(group, number);
        }

        private static Sprite GetPixelNumberSprite(int group, int number)
        {
            // Only the last digit is drawn and the sign is dropped, so -47 and 47 both give 7.
            int digit = Mathf.Abs(number) % 10;
            // Example: Red (group 1) with digit 7 gives 1 * 11 + 6 = 17, so the sprite name is
            // ui_pixel_font_17; digit 0 in group 0 gives index 9.
            int index = group * kPixelFontGroupSize + (digit == 0 ? 9 : digit - 1);
            // The atlas path is resolved from the texture name, and the numbered sprite is then
            // picked by name inside that texture.
            string atlasPath = PathManager.FindImagePath(kPixelFontTextureName);
            return ResourcesManager.LoadSpriteInTexture(atlasPath, string.Format(kPixelFontSpriteNameFormat, index));
        }

        #endregion Pixel Number

        #region Gear & Grade

        /// <summary>
        /// Returns only the name; GetGearIcon loads the sprite from it.
        /// </summary>
        public static string GetGearIconName(GearNames gearName)
        {
            return string.Format(kGearIconTextureNameFormat, gearName.ToLowerString());
        }

        public static Sprite GetGearIcon(GearNames gearName)
        {
            return LoadSprite(GetGearIconName(gearName));
        }

        public static Sprite GetGearPanelFrame(GradeNames gradeName)
        {
            return LoadSprite(string.Format(kGearPanelFrameTextureNameFormat, gradeName.ToLowerString()));
        }

        public static Sprite GetGradeBackground(GradeNames gradeName)
        {
            return LoadSprite(string.Format(kGradeBackgroundTextureNameFormat, gradeName.ToLowerString()));
        }

        public static Sprite GetGradeInline(GradeNames gradeName)
        {
            return LoadSprite(string.Format(kGradeInlineTextureNameFormat, gradeName.ToLowerString()));
        }

        public static Sprite GetGradeOutline(GradeNames gradeName)
        {
            return LoadSprite(string.Format(kGradeOutlineTextureNameFormat, gradeName.ToLowerString()));
        }

        public static void SetGearIcon(this Image image, GearNames gearName)
        {
            SetSprite(image, GetGearIcon(gearName));
        }

        public static void SetGradeBackground(this Image image, GradeNames gradeName)
        {
            SetSprite(image, GetGradeBackground(gradeName));
        }

        public static void SetGradeInline(this Image image, GradeNames gradeName)
        {
            SetSprite(image, GetGradeInline(gradeName));
        }

        public static void SetGradeOutline(this Image image, GradeNames gradeName)
        {
            SetSprite(image, GetGradeOutline(gradeName));
        }

        public static void SetGradeIconFrame(this Image image, GradeNames gradeName)
        {
            SetSprite(image, LoadSprite(string.Format(kGradeIconFrameTextureNameFormat, gradeName.ToLowerString())));
        }

        #endregion Gear & Grade

        #region Currency

        /// <summary>
        /// Lowercases with ToString().ToLower(); SetPixelCurrencyIcon loads the name built here.
        /// </summary>
        public static string GetPixelCurrencyTextureName(this CurrencyNames currencyName)
        {
            return string.Format(kPixelCurrencyTextureNameFormat, currencyName.ToString().ToLower());
        }

        public static void SetCurrencyIcon(this Image image, CurrencyNames currencyName)
        {
            SetSprite(image, LoadSprite(string.Format(kCurrencyIconTextureNameFormat, currencyName.ToString().ToLower())));
        }

        public static void SetPixelCurrencyIcon(this Image image, CurrencyNames currencyName)
        {
            SetSprite(image, LoadSprite(currencyName.GetPixelCurrencyTextureName()));
        }

        #endregion Currency

        #region Player Attack

        /// <summary>
        /// The second format slot holds a fixed suffix: "weapon" here and "skill" in GetSkillIcon.
        /// LoadWeaponOrCharacterIcon reuses the same format with "dash" or "subweapon".
        /// </summary>
        public static Sprite GetWeaponIcon(WeaponNames weaponName)
        {
            return LoadSprite(string.Format(kPlayerAttackIconTextureNameFormat, weaponName.ToLowerString(), "weapon"));
        }

        public static Sprite GetSkillIcon(WeaponNames weaponName)
        {
            return LoadSprite(string.Format(kPlayerAttackIconTextureNameFormat, weaponName.ToLowerString(), "skill"));
        }

        /// <summary>
        /// 무기 전용 대시 아이콘이 있으면 그것을, 없으면 캐릭터의 대시 아이콘.
        /// </summary>
        public static Sprite GetDashIcon(WeaponNames weaponName, CharacterNames characterName)
        {
            return LoadWeaponOrCharacterIcon(weaponName, characterName, "dash");
        }

        /// <summary>
        /// 무기 전용 보조무기 아이콘이 있으면 그것을, 없으면 캐릭터의 보조무기 아이콘.
        /// </summary>
        public static Sprite GetSubWeaponIcon(WeaponNames weaponName, CharacterNames characterName)
        {
            return LoadWeaponOrCharacterIcon(weaponName, characterName, "subweapon");
        }

        /// <summary>
        /// 코어가 붙은 공격 방식의 아이콘. playerattack_icon_{무기}_{공격방식}_{코어 속성}
        /// </summary>
        public static Sprite GetCoreIcon(WeaponNames weaponName, CoreNames coreName, CoreAttackMethods coreAttackMethod)
        {
            // A core with no data falls back to CoreTypes.None for the last part of the name, so a
            // name is still formatted and loaded.
            CoreData coreData = JsonDataManager.FindCoreDataClone(coreName);
            CoreTypes coreType = coreData != null ? coreData.Type : CoreTypes.None;
            // The three parts go in the order weapon, attack method, core type.
            return LoadSprite(string.Format(kCoreIconTextureNameFormat,
                weaponName.ToLowerString(), coreAttackMethod.ToString().ToLower(), coreType.ToLowerString()));
        }

        /// <summary>
        /// 코어 데이터의 공격 방식으로 코어 아이콘을 찾습니다.
        /// </summary>
        public static Sprite GetCoreIcon(WeaponNames weaponName, CoreNames coreName)
        {
            CoreData coreData = JsonDataManager.FindCoreDataClone(coreName);
            // Missing core data selects CoreAttackMethods.None; the overload called next looks up
            // the core data again to read its type.
            CoreAttackMethods coreAttackMethod = coreData != null ? coreData.CoreAttackMethod : CoreAttackMethods.None;
            return GetCoreIcon(weaponName, coreName, coreAttackMethod);
        }

        public static void SetWeapon(this Image image, WeaponNames weaponName)
        {
            SetSprite(image, GetWeaponIcon(weaponName));
        }

        public static void SetSkill(this Image image, WeaponNames weaponName)
        {
            SetSprite(image, GetSkillIcon(weaponName));
        }

        private static Sprite LoadWeaponOrCharacterIcon(WeaponNames weaponName, CharacterNames characterName, string attack)
        {
            string weaponTextureName = string.Format(kPlayerAttackIconTextureNameFormat, weaponName.ToLowerString(), attack);
            // The weapon-specific name is probed with LoadResources on the resolved image path,
            // and a null result sends the lookup to the character fallback.
            Sprite weaponSprite = ResourcesManager.LoadResources<Sprite>(PathManager.FindImagePath(weaponTextureName));
            if (weaponSprite != null)
            {
                return weaponSprite;
            }
            // The fallback keeps the same attack suffix with the character name; for example,
            // "dash" tries playerattack_icon_{weapon}_dash first, then
            // playerattack_icon_{character}_dash.
            return LoadSprite(string.Format(kPlayerAttackIconTextureNameFormat, characterName.ToLowerString(), attack));
        }

        #endregion Player Attack

        #region Weapon Enhance & Passive

        /// <summary>
        /// This overload loads the weapon-wide symbol; the two-argument overload below loads a
        /// per-enhancement icon named icon_{weapon}_{enhance}.
        /// </summary>
        public static Sprite GetWeaponEnhanceTexutre(WeaponNames weaponName)
        {
            return LoadSprite(string.Format(kWeaponEnhanceTextureNameFormat, weaponName.ToLowerString()));
        }

        public static Sprite GetWeaponEnhanceTexutre(WeaponNames weaponName, EnhanceNames enhanceName)
        {
            return LoadSprite(string.Format(kWeaponEnhanceIconTextureNameFormat, weaponName.ToLowerString(), enhanceName.ToLowerString()));
        }

        public static void SetWeaponPassive(this Image image, WeaponPassiveNames weaponPassiveName)
        {
            SetSprite(image, LoadSprite(string.Format(kWeaponPassiveIconTextureNameFormat, weaponPassiveName.ToLowerString())));
        }

        #endregion Weapon Enhance & Passive

        #region Cooking, Trait, Risk

        public static Sprite GetCookingIconSprite(int cookingTID)
        {
            // BitConvert turns the integer TID back into a CookingNames value before its lowercase
            // name is formatted.
            CookingNames cookingName = BitConvert.IntToEnum32<CookingNames>(cookingTID);
            return LoadSprite(string.Format(kCookingIconTextureNameFormat, cookingName.ToString().ToLower()));
        }

        public static Sprite GetTraitSprite(this TraitNames traitName)
        {
            return LoadSprite(string.Format(kTraitIconTextureNameFormat, traitName.ToString().ToLower()));
        }

        /// <summary>
        /// 위험 특성(엘리트) 스킬 아이콘. iconName 은 소문자 이름입니다.
        /// </summary>
        public static Sprite GetRiskTraitSkillSprite(string iconName)
        {
            // The argument is inserted as given, with no lowercasing here.
            return LoadSprite(string.Format(kRiskTraitSkillTextureNameFormat, iconName));
        }

        /// <summary>
        /// 위험 특성(엘리트) 능력 아이콘. buffName 은 소문자 버프 이름입니다.
        /// </summary>
        public static Sprite GetRiskTraitAbilitySprite(string buffName)
        {
            return LoadSprite(string.Format(kRiskTraitAbilityTextureNameFormat, buffName));
        }

        #endregion Cooking, Trait, Risk

        private static void SetSprite(Image image, Sprite sprite)
        {
            // A null sprite leaves the Image's current sprite untouched rather than blanking it.
            if (image != null && sprite != null)
            {
                image.sprite = sprite;
            }
        }
    }
}
