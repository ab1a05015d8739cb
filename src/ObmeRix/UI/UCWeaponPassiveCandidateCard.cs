/*
 * Shows one weapon passive as a card and carries out buying, levelling or equipping it. Refresh
 * loads the passive's data clone and current level, then updates icon, lock, name, description and
 * price in that order, caching lock, cost and max-level flags in fields. Selection methods toggle
 * the outlines or forward to the price button, while the Decision methods act on the cached flags
 * and on the WeaponName/WeaponPassiveName pair stored by the last Refresh. NameText, DescText,
 * PriceButton and EquipGroup must be assigned, because Refresh uses them without null checks.
 */
using Lean.Pool;

using System;

using ObmeRix.Data;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCWeaponPassiveCandidateCard : XBehaviour
    {
        /// <summary>
        /// Weapon and passive shown by this card. AutoSetting refreshes from these values, and
        /// Refresh overwrites them, so the Decision methods act on the last refreshed pair.
        /// </summary>
        public WeaponNames WeaponName;
        public WeaponPassiveNames WeaponPassiveName;
        public RectTransform Rect;
        public UIPriceButton PriceButton;
        public Transform DecidedGroup;
        public Image Background;
        /// <summary>
        /// Every outline is switched on or off together by SetActiveOutlines to mark the card as
        /// selected.
        /// </summary>
        public UCBaseImage[] Outlines;
        public Image IconFrame;
        /// <summary>
        /// Shown when this passive is the equipped one, either by Refresh or after a successful
        /// DecisionEquip.
        /// </summary>
        public UCBaseImage EquipedIconFrame;
        public Image Icon;
        public Image GrayIcon;
        public Image Locked;
        public Transform EquipGroup;
        public UCWeaponText NameText;
        public UCWeaponText DescText;

        public const string WeaponPassiveIconFrameTextureNameFormat = "core_icon_frame_{0}";
        public const string WeaponPassiveIconTextureNameFormat = "icon_{0}_{1}";
        public const string SelectedBackgroundTextureNameFormat = "core_info_select_{0}";
        public const string OutlineTextureNameFormat = "core_info_outline_{0}";

        /// <summary>
        /// Clone of the passive's data from JsonDataManager. When it is null, RefreshPassivePrice
        /// and DecisionUpgrade return early without touching currency or state.
        /// </summary>
        protected WeaponPassiveData _passiveData;

        /// <summary>
        /// _isTooExpensive and _isMaxLevel are set by RefreshPassivePrice and decide whether
        /// DecisionUpgrade may spend currency; _isSelected only guards the outline toggle.
        /// </summary>
        protected bool _isSelected;
        protected bool _isLocked;
        protected bool _isTooExpensive;
        protected bool _isMaxLevel;

        /// <summary>
        /// Re-runs Refresh with the serialized fields, so the card reflects whatever weapon and
        /// passive are set in the inspector.
        /// </summary>
        public override void AutoSetting()
        {
            Refresh(WeaponName, WeaponPassiveName);
        }

        /// <summary>
        /// Children are found by fixed paths, so these strings must match the prefab hierarchy
        /// exactly.
        /// </summary>
        public override void AutoGetComponents()
        {
            Rect = this.FindComponent<RectTransform>("Rect");
            PriceButton = GetComponentInChildren<UIPriceButton>();
            Outlines = this.FindComponentsInChildren<UCBaseImage>("Rect/Selected/Outlines");
            Background = this.FindComponent<Image>("Rect/Card Background");
            IconFrame = this.FindComponent<Image>("Rect/Icon Group/Icon Frame");
            EquipedIconFrame = this.FindComponent<UCBaseImage>("Rect/Icon Group/Equiped Icon Frame");
            Icon = this.FindComponent<Image>("Rect/Icon Group/Icon Mask/Icon Image");
            GrayIcon = this.FindComponent<Image>("Rect/Icon Group/Icon Mask/Gray Icon Image");
            Locked = this.FindComponent<Image>("Rect/Icon Group/Icon Mask/Locked Image");
            NameText = this.FindComponent<UCWeaponText>("Rect/Name Group/Name Text");
            DescText = this.FindComponent<UCWeaponText>("Rect/Desc Group/Desc Text");

            // transform.Find returns null if no child has this exact path, and Refresh needs
            // EquipGroup, so "Rect/Epiup Group" must exist in the prefab.
            EquipGroup = transform.Find("Rect/Epiup Group");
            DecidedGroup = transform.Find("Rect/Decided Group");
        }

        protected override void OnInit()
        {
            base.OnInit();

            // The decided group starts hidden and is shown only briefly by FlickerDecidedGroup.
            SetActiveDecideGrup(false);
        }

        public void Refresh(WeaponNames weapon, WeaponPassiveNames weaponPassive)
        {
            WeaponName = weapon;
            WeaponPassiveName = weaponPassive;

            _passiveData = JsonDataManager.FindWeaponPassiveDataClone(weaponPassive);

            // Level 1 is the fallback when GameApp.data is absent. A level of 0 makes
            // RefreshPassiveName leave NameText.IsSelected as it was.
            int passiveLevel = 1;
            if (GameApp.data != null)
            {
                passiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(weaponPassive.Enum32ToInt());
            }

            // The name and description steps read PriceButton.IsSelected as it is now, and the
            // price step runs last to set the button's own flags.
            RefreshIcon(weaponPassive);
            RefreshLock(weapon, weaponPassive);
            RefreshPassiveName(weaponPassive, passiveLevel);
            RefreshPassiveDesc(weaponPassive, passiveLevel);
            RefreshPassivePrice();

            // The same equipped test drives both the icon frame and the equip group.
            bool equiped = GameApp.data.weapon.CurrentWeaponPassiveName == weaponPassive;
            SetActiveEquipedIconFrame(equiped);

            EquipGroup.gameObject.SetActive(equiped);
        }

        private void RefreshIcon(WeaponPassiveNames weaponPassive)
        {
            string finale_format = "weapon_passive_icon_{0}";
            // The sprite key is the passive enum name in lower case inserted into
            // "weapon_passive_icon_{0}". Both icons get the same sprite, and the lock state only
            // chooses which one is visible. If no sprite is found, both keep their previous
            // sprite.
            Sprite sprite = ResourcesManager.LoadSprite(string.Format(finale_format, weaponPassive.ToString().ToLower()));
            if (sprite != null)
            {
                if (Icon != null)
                {
                    Icon.sprite = sprite;
                }

                if (GrayIcon != null)
                {
                    GrayIcon.sprite = sprite;
                }
            }
        }

        private void RefreshLock(WeaponNames weapon, WeaponPassiveNames weaponPassive)
        {
            // Locked by default and unlocked only when the player's data holds this passive for
            // this weapon, so with no game data the card stays locked.
            _isLocked = true;
            if (GameApp.data != null &&
               GameApp.data.weapon.ContainsWeaponPassive(weapon, weaponPassive))
            {
                _isLocked = false;
            }

            if (GrayIcon != null)
            {
                GrayIcon.gameObject.SetActive(_isLocked);
            }
            if (Locked != null)
            {
                Locked.gameObject.SetActive(_isLocked);
            }

            // Marks both texts as current when this passive is the equipped one; it stays false
            // without game data.
            bool current = false;

            if (GameApp.data != null)
            {
                current = GameApp.data.weapon.CurrentWeaponPassiveName == weaponPassive;
            }

            if (NameText != null)
            {
                NameText.IsCurrent = current;
                NameText.SetWeapon(weapon);
            }

            if (DescText != null)
            {
                DescText.IsCurrent = current;
                DescText.SetWeapon(weapon);
            }
        }

        private void RefreshPassiveName(WeaponPassiveNames weaponPassive, int passiveLevel)
        {
            // At level 0, IsSelected keeps whatever value it had. Otherwise it mirrors the price
            // button's selection before the text is set.
            if (passiveLevel == 0)
            {
                NameText.SetWeaponPassive(weaponPassive);
                return;
            }

            if (PriceButton.IsSelected)
            {
                NameText.IsSelected = true;
                NameText.SetWeaponPassive(weaponPassive);
                return;
            }

            NameText.IsSelected = false;
            NameText.SetWeaponPassive(weaponPassive);
        }

        private void RefreshPassiveDesc(WeaponPassiveNames weaponPassive, int passiveLevel)
        {
            // At or above max level the description is never highlighted. Below it, it is
            // highlighted only when the button is selected and the level is above 0. For example,
            // with MaxLevel 3: level 3 gives false, level 2 with the button selected gives true,
            // and level 0 gives false.
            if (_passiveData.MaxLevel <= passiveLevel)
            {
                DescText.IsSelected = false;
                DescText.SetWeaponPassive(weaponPassive);
                return;
            }

            if (PriceButton.IsSelected && passiveLevel > 0)
            {
                DescText.IsSelected = true;
                DescText.SetWeaponPassive(weaponPassive);
                return;
            }

            DescText.IsSelected = false;
            DescText.SetWeaponPassive(weaponPassive);
        }

        private void RefreshPassivePrice()
        {
            if (_passiveData == null)
            {
                return;
            }

            // _isTooExpensive is the negation of TryUse for the passive's currency and price; the
            // actual spend happens later through Use in DecisionUpgrade.
            _isTooExpensive = !GameApp.data.currency.TryUse(_passiveData.CurrencyName, _passiveData.Price);
            // Uses the per-weapon level lookup. For example, level 5 against MaxLevel 5 marks the
            // passive as maxed.
            _isMaxLevel = GameApp.data.weapon.GetWeaponPassiveLevel(WeaponName, WeaponPassiveName) >= _passiveData.MaxLevel;

            if (PriceButton != null)
            {
                // Flags and currency are handed over before Refresh so the button redraws with
                // both.
                PriceButton.SetParameter(_isTooExpensive, _isMaxLevel);
                PriceButton.SetCurrency(_passiveData.CurrencyName, _passiveData.Price);
                PriceButton.Refresh();
            }
        }

        public void SelectPassive()
        {
            // Outlines are switched on only on the change from unselected, so repeated calls do
            // nothing extra.
            if (_isSelected == false)
            {
                SetActiveOutlines(true);
            }

            _isSelected = true;
        }

        public void DeselectPassive()
        {
            SetActiveOutlines(false);

            _isSelected = false;
        }

        public void SelectButton()
        {
            if (PriceButton != null)
            {
                PriceButton.Select();
            }
        }

        public void DeselectButton()
        {
            if (PriceButton != null)
            {
                PriceButton.Deselect();
            }
        }

        /// <summary>
        /// Returns true only when currency was spent and the passive was added or levelled. Press
        /// runs before the flag checks, so the button reacts even to a refused upgrade. The flags
        /// stay as they were after a success until Refresh runs again.
        /// </summary>
        public bool DecisionUpgrade()
        {
            if (_passiveData == null)
            {
                return false;
            }

            PriceButton.Press();

            if (_isTooExpensive)
            {
                return false;
            }
            if (_isMaxLevel)
            {
                return false;
            }

            GameApp.data.currency.Use(_passiveData.CurrencyName, _passiveData.Price);

            // The first purchase adds the passive, and each later purchase levels it up.
            if (GameApp.data.weapon.ContainsWeaponPassive(WeaponName, WeaponPassiveName))
            {
                GameApp.data.weapon.LevelUpWeaponPassive(WeaponName, WeaponPassiveName);
            }
            else
            {
                GameApp.data.weapon.AddWeaponPassive(WeaponName, WeaponPassiveName);
            }

            return true;
        }

        public bool DecisionEquip()
        {
            // Only an owned passive can be equipped. EquipGroup and the texts' current state are
            // not updated here and wait for the next Refresh.
            if (GameApp.data.weapon.ContainsWeaponPassive(WeaponName, WeaponPassiveName))
            {
                GameApp.data.weapon.SetWeaponPassive(WeaponName, WeaponPassiveName);

                FlickerDecidedGroup();

                SetActiveEquipedIconFrame(true);

                return true;
            }

            return false;
        }

        public bool DecisionUnequip()
        {
            // Always reports false and changes nothing.
            return false;
        }

        private void SetActiveOutlines(bool value)
        {
            // Outlines must be non-null; it is filled by AutoGetComponents or the inspector.
            for (int i = 0; i < Outlines.Length; ++i)
            {
                Outlines[i].SetActive(value);
            }
        }

        private void FlickerDecidedGroup()
        {
            // Shows the decided group, then hides it 0.02 seconds later through
            // CoroutineNextTimer.
            SetActiveDecideGrup(true);

            CoroutineNextTimer(0.02f, () =>
            {
                SetActiveDecideGrup(false);
            });
        }

        private void SetActiveDecideGrup(bool value)
        {
            if (DecidedGroup != null)
            {
                // The group is toggled only in play mode, so calls made outside play leave the
                // object's active state as it is.
                if (Application.isPlaying)
                {
                    DecidedGroup.gameObject.SetActive(value);
                }
            }
        }

        private void SetActiveEquipedIconFrame(bool value)
        {
            if (EquipedIconFrame != null)
            {
                EquipedIconFrame.SetActive(value);
            }
        }
    }
}
