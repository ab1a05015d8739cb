/*
 * Shows one text for a weapon, its passive or its enhancements, picked by Type. The setters store
 * a weapon, passive or enhance name, fill in WeaponName from passive or enhance data when it is
 * unset, and then refresh the font and the text. RefreshText sends each Type to its own refresh
 * method. On enable and on start, SetupByType reloads from the player's current weapon unless
 * BlockSelfRefesh is set. The enhance Types have no case there and are filled only through
 * SetWeaponEnhance. IsSelected, IsCurrent and IsLocked pick colours and text variants.
 */
using System.Text;
using UnityEngine;

using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCWeaponText : UCBaseText
    {
        /// <summary>
        /// 표시할 무기 텍스트 타입
        /// </summary>
        public enum Types
        {
            // 설명 안함.
            None = 0,

            // 무기 이름(5글자)
            Name,

            // 무기 대사(27글자, 43글자)
            Desc,

            // 패시브 이름(6글자)
            PassiveName,

            // 패시브 설명
            PassiveDesc,

            // 강화 각성 레벨 1 이름 (4글자)
            EnhanceName,

            // 강화 각성 레벨 1설명(15 글자, 21글자, 23글자, 27글자, 35 글자, 37글자)
            EnhanceDesc,

            // 강화 각성 레벨 1-5 모두
            EnhanceDesc5,
        }
        public Types Type;

        /// <summary>
        /// Optional; Lock and Unlock toggle it only when it is assigned.
        /// </summary>
        public UCBaseImage LockImage;

        // True인 경우 UI의 enabled, start 이벤트 시에 갱신하지 않는다.
        public bool BlockSelfRefesh;

        /// <summary>
        /// Used for name and description lookups and as the weapon key for passive levels; once
        /// set, the passive and enhance setters do not replace it.
        /// </summary>
        public WeaponNames WeaponName;
        public WeaponPassiveNames WeaponPassiveName;
        public EnhanceNames WeaponEnhanceName;

        /// <summary>
        /// Affects only the colour of the PassiveName kind.
        /// </summary>
        public bool IsCurrent;
        public bool IsSelected;
        /// <summary>
        /// Set by Lock and Unlock, and read by EnhanceDesc to grey the label.
        /// </summary>
        public bool IsLocked;

        /// <summary>
        /// One builder is reused and cleared at the start of each enhance refresh.
        /// </summary>
        protected System.Text.StringBuilder m_stringBuilder = new StringBuilder();

        protected override void OnEnabled()
        {
            base.OnEnabled();
            if (this.BlockSelfRefesh)
            {
                return;
            }
            SetupByType();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (this.BlockSelfRefesh)
            {
                return;
            }
            SetupByType();
        }

        /// <summary>
        /// Name and Desc both go through SetWeapon, and RefreshText then picks the string; every
        /// other Type does nothing here.
        /// </summary>
        public void SetupByType()
        {
            switch (Type)
            {
                case Types.Name:
                    SetWeapon(GameApp.data.weapon.CurrentWeaponName);
                    break;

                case Types.Desc:
                    SetWeapon(GameApp.data.weapon.CurrentWeaponName); // WeaponDesc
                    break;

                case Types.PassiveName:
                    SetWeaponPassive(GameApp.data.weapon.CurrentWeaponPassiveName);      // "미확인된 추적자 Lv.5"
                    break;

                case Types.PassiveDesc:
                    SetWeaponPassive(GameApp.data.weapon.CurrentWeaponPassiveName);      // "미확인된 추적자 Lv.5"
                    break;
            }
        }

        public void SetWeapon(WeaponNames weaponName)
        {
            WeaponName = weaponName;
            RefreshFont();
            RefreshText();
        }

        /// <summary>
        /// Converts the integer id to the enum and hands off to the enum overload.
        /// </summary>
        public void SetWeaponPassive(int weaponPassiveTID)
        {
            WeaponPassiveNames weaponPassiveName = weaponPassiveTID.IntToEnum32<WeaponPassiveNames>();
            SetWeaponPassive(weaponPassiveName);
        }

        public void SetWeaponPassive(WeaponPassiveNames weaponPassiveName)
        {
            WeaponPassiveName = weaponPassiveName;
            // The passive's own weapon is used only when no WeaponName was set yet; a None passive
            // leaves WeaponName as it is.
            if (WeaponName == WeaponNames.None && weaponPassiveName != WeaponPassiveNames.None)
            {
                WeaponPassiveData data = JsonDataManager.FindWeaponPassiveDataClone(weaponPassiveName);
                WeaponName = data.WeaponName;
            }
            RefreshFont();
            RefreshText();
        }

        public void SetWeaponEnhance(int weaponEnhanceTID)
        {
            // Converts the integer id to the enum and hands off to the enum overload.
            EnhanceNames enhanceName = weaponEnhanceTID.IntToEnum32<EnhanceNames>();
            SetWeaponEnhance(enhanceName);
        }

        public void SetWeaponEnhance(EnhanceNames weaponEnhanceName)
        {
            WeaponEnhanceName = weaponEnhanceName;
            if (WeaponName == WeaponNames.None && weaponEnhanceName != EnhanceNames.None)
            {
                WeaponEnhanceData data = JsonDataManager.FindWeaponEnhanceDataClone(weaponEnhanceName);
                WeaponName = data.WeaponName;
            }
            RefreshFont();
            RefreshText();
        }

        public override void RefreshText()
        {
            switch (Type)
            {
                case Types.Name:
                    RefreshName();
                    break;

                case Types.Desc:
                    RefreshDesc();
                    break;

                case Types.PassiveName:
                    RefreshPassiveName();
                    break;

                case Types.PassiveDesc:
                    RefreshPassiveDesc();
                    break;

                case Types.EnhanceName:
                    RefreshEnhanceName();
                    break;

                case Types.EnhanceDesc:
                    RefreshEnhanceDesc();
                    break;

                case Types.EnhanceDesc5:
                    RefreshEnhanceDesc5();
                    break;
            }
        }

        /// <summary>
        /// Lock and Unlock do not refresh the text; IsLocked takes effect at the next RefreshText.
        /// </summary>
        public void Lock()
        {
            if (LockImage != null)
            {
                LockImage.SetActive(true);
            }
            IsLocked = true;
        }

        public void Unlock()
        {
            if (LockImage != null)
            {
                LockImage.SetActive(false);
            }
            IsLocked = false;
        }

        private void RefreshName()
        {
            string text = StringGetter.GetWeaponName(WeaponName);
            SetText(text);
        }

        private void RefreshDesc()
        {
            string text = StringGetter.GetWeaponDesc(WeaponName);
            SetText(text);
        }

        private void RefreshPassiveName()
        {
            // Level 1 is the fallback when no game data is loaded.
            int weaponPassiveLevel = 1;
            if (GameApp.data != null)
            {
                weaponPassiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(WeaponName, WeaponPassiveName);
            }

            // 선택되어 있거나 현재 무기일 경우 컬러
            if (IsSelected || IsCurrent)
            {
                this.SetColor(ColorEx.HexToColor("FF9C00"));
            }
            else
            {
                this.SetColor(Color.white);
            }

            // When the passive data is not found, the text is left unchanged.
            WeaponPassiveData data = JsonDataManager.FindWeaponPassiveDataClone(WeaponPassiveName);
            if (data != null)
            {
                bool isMax = (weaponPassiveLevel >= data.MaxLevel);

                // 레벨이 있고, 최고 레벨이 아니며 선택(장비)된 패시브일 경우
                if (IsSelected && weaponPassiveLevel > 0 && !isMax)
                {
                    this.SetText(StringGetter.GetWeaponPassiveNameWithSelect(WeaponPassiveName, weaponPassiveLevel));    // 예) "미확인된 추적자 Lv.5"
                }
                else
                {
                    this.SetText(StringGetter.GetWeaponPassiveName(WeaponPassiveName, weaponPassiveLevel));    // 예) "미확인된 추적자 Lv.5"
                }
            }
        }

        private void RefreshPassiveDesc()
        {
            int weaponPassiveLevel = 1;

            if (GameApp.data != null)
            {
                weaponPassiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(WeaponName, WeaponPassiveName);
            }

            // Both variants use the same level lookup; only the string builder differs.
            if (IsSelected)
            {
                this.SetText(StringGetter.GetWeaponPassiveDescWithSelected(WeaponPassiveName, weaponPassiveLevel));
            }
            else
            {
                this.SetText(StringGetter.GetWeaponPassiveDesc(WeaponPassiveName, weaponPassiveLevel));
            }

            // The colour is always reset to white, whether or not the passive is selected.
            this.SetColor(Color.white);
        }

        /// <summary>
        /// 0강 각성이 없는 강화 각성에서만 사용
        /// </summary>
        private void RefreshEnhanceName()
        {
            this.SetText(StringGetter.GetEnhanceName(WeaponEnhanceName));
        }

        /// <summary>
        /// 강화 각성
        /// </summary>
        private void RefreshEnhanceDesc()
        {
            m_stringBuilder.Clear();
            // The last decimal digit of the enhance value is shown as the level, while the full
            // value picks the description; for example, a value of 123 is labelled level 3.
            int enhanceValue = WeaponEnhanceName.Enum32ToInt();
            // Selected uses the highlight colour with a plain level, locked uses gray with a plain
            // level, and anything else uses white with a coloured level.
            if (IsSelected)
            {
                this.SetColor(ColorEx.HexToColor("FFB400"));
                m_stringBuilder.Append(StringGetter.GetLevel(enhanceValue % 10));
            }
            else if (IsLocked)
            {
                this.SetColor(Color.gray);
                m_stringBuilder.Append(StringGetter.GetLevel(enhanceValue % 10));
            }
            else
            {
                this.SetColor(Color.white);
                m_stringBuilder.Append(StringGetter.GetColorLevel(enhanceValue % 10));
            }
            m_stringBuilder.Append(" ");
            m_stringBuilder.Append(StringGetter.GetEnhanceDesc(enhanceValue));
            SetText(m_stringBuilder.ToString());
        }

        private void RefreshEnhanceDesc5()
        {
            m_stringBuilder.Clear();

            // 0 means no unowned level has been met yet; it then holds the enhance value of the
            // first unowned level.
            int firstLockedLevel = 0;
            // Walks five enum values whose underlying numbers are WeaponEnhanceName plus 0 to 4,
            // labelled levels 1 to 5.
            for (int level = 0; level < 5; level++)
            {
                int currentEnhanceValue = ((EnhanceNames)((int)WeaponEnhanceName + level)).Enum32ToInt();
                // Owned levels get a coloured level label and their description.
                if (GameApp.data.enhance.Contains(currentEnhanceValue))
                {
                    m_stringBuilder.Append(StringGetter.GetColorLevel(level + 1));
                    m_stringBuilder.Append(" ");
                    m_stringBuilder.Append(StringGetter.GetEnhanceDesc(currentEnhanceValue));
                }
                else if (firstLockedLevel == 0)
                {
                    // The first unowned level is written in the same form as the owned ones.
                    firstLockedLevel = currentEnhanceValue;
                    m_stringBuilder.Append(StringGetter.GetColorLevel(level + 1));
                    m_stringBuilder.Append(" ");
                    m_stringBuilder.Append(StringGetter.GetEnhanceDesc(currentEnhanceValue));
                }
                else
                {
                    // Every unowned level after the first is wrapped in a fixed colour tag and
                    // uses a plain level label.
                    m_stringBuilder.Append("<color=#808080>");
                    m_stringBuilder.Append(StringGetter.GetLevel(level + 1));
                    m_stringBuilder.Append(" ");
                    m_stringBuilder.Append(StringGetter.GetEnhanceDesc(currentEnhanceValue));
                    m_stringBuilder.Append("</color>");
                }
                // Every line, including the last, ends with a line break, so the text ends with a
                // trailing newline.
                m_stringBuilder.AppendLine();
            }

            SetText(m_stringBuilder.ToString());
        }
    }
}
