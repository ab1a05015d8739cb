/*
 * One purchasable enhance card. It tracks an enhance chain by its first TID, the owned Level and
 * the TID of the next level to buy, and draws its name, icons, description lines, price and lock
 * state from these. Level n of a chain uses TID m_firstEnhanceTID + n - 1, and 5 is treated as the
 * maximum level. Dialogs call LoadFirstEnhanceData, SetDescShowCount, a SetCurrencyPrice overload
 * and Initialize in that order. They then call Select or Deselect when the highlight changes, and
 * TryDecision followed by Decision to buy. Lock and Unlock switch the grade art and the locked
 * overlay.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCWeaponEnhanceCandidateCard : XBehaviour
    {
        /// <summary>
        /// Read only by RefreshLockText, which displays Index + 1.
        /// </summary>
        public int Index = 0;

        public CanvasGroup CardCanvasGroup;
        public UCBaseImage SelectedBackgroundImage;

        // For Grade Color Image
        public UCBaseImage BackgroundImage;
        public UCBaseImage[] InlineImages;
        public UCBaseImage PriceBackground;
        public UCEnhanceCandidateIcon[] EnhanceIcons;
        public UCWeaponText WeaponEnhanceNameText;
        public UCWeaponText[] WeaponEnhanceDescTexts;
        public UCCurrency Currency;
        public Animator UIAnimator;

        // For Locked
        public GameObject LockedGroup;
        public UCBaseText LockedText;

        /// <summary>
        /// TID of the chain's first level; every level, icon and description offset is added to it.
        /// </summary>
        private int m_firstEnhanceTID = 0;
        /// <summary>
        /// The next level to buy, or the owned last level at maximum. It stays 0 until data is
        /// loaded, which makes IsLocked true.
        /// </summary>
        [SerializeField] private int m_currentEnhanceTID = 0;
        /// <summary>
        /// Owned level of the chain, cached at load and advanced by AddEnhance.
        /// </summary>
        private int Level = 0;
        private int m_descriptionShowCount = 0;
        private bool m_isLocked = false;
        /// <summary>
        /// Set by the custom-price overload; from then on the parameterless SetCurrencyPrice does
        /// nothing.
        /// </summary>
        private bool m_useCustomCurrency = false;

        private WeaponEnhanceData m_firstEnhanceData;
        private WeaponEnhanceData m_currentEnhanceData;

        public const string WeaponEnhanceIconFrameTextureNameFormat = "core_icon_frame_{0}";
        public const string WeaponEnhanceIconTextureNameFormat = "icon_{0}_{1}";
        public const string SelectedBackgroundTextureNameFormat = "core_info_select_{0}";

        public bool IsLocked
        {
            // Reflects only whether enhance data has been loaded, not the affinity lock set by
            // Lock().
            get { return m_currentEnhanceTID == 0; }
        }

        public override void AutoGetComponents()
        {
            CardCanvasGroup = GetComponent<CanvasGroup>();
            Currency = GetComponentInChildren<UCCurrency>();
            UIAnimator = GetComponent<Animator>();

            EnhanceIcons = GetComponentsInChildren<UCEnhanceCandidateIcon>();
            SelectedBackgroundImage = this.FindComponent<UCBaseImage>("Rect/Selected");
            BackgroundImage = this.FindComponent<UCBaseImage>("Rect/Card Background");
            PriceBackground = this.FindComponent<UCBaseImage>("Rect/#Price/Background");
            InlineImages = this.FindComponentsInChildren<UCBaseImage>("Rect/#Inlines");
            WeaponEnhanceNameText = this.FindComponent<UCWeaponText>("Rect/WeaponEnhanceName Group/WeaponEnhanceNameText");
            WeaponEnhanceDescTexts = this.FindComponentsInChildren<UCWeaponText>("Rect/WeaponEnhanceDesc Group");

            // LockedGroup and LockedText stay unassigned when Rect/#Locked is absent.
            Transform lockedTrans = transform.Find("Rect/#Locked");
            if (lockedTrans != null)
            {
                LockedGroup = lockedTrans.gameObject;
                LockedText = lockedTrans.FindComponent<UCBaseText>("Text");
            }
        }

        public override void AutoSetting()
        {
            Initialize();
        }

        public void LoadFirstEnhanceData(EnhanceNames enhanceName)
        {
            m_firstEnhanceTID = WeaponEx.GetFirstEnhanceTID(enhanceName);
            m_firstEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(m_firstEnhanceTID);
            Level = GameApp.data.enhance.GetLevel(m_firstEnhanceTID);
            // Example with first TID 100: Level 2 gives current TID 102 (the third level, next to
            // buy), and Level 5 gives 104, the owned last level.
            if (Level == 5)
            {
                LoadCurrentEnhanceData(m_firstEnhanceTID + Level - 1);
            }
            else
            {
                LoadCurrentEnhanceData(m_firstEnhanceTID + Level);
            }
        }

        public void LoadCurrentEnhanceData(int enhanceTID)
        {
            m_currentEnhanceTID = enhanceTID;
            m_currentEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(enhanceTID);
        }

        public void SetDescShowCount(int descriptionShowCount)
        {
            m_descriptionShowCount = descriptionShowCount;
            RefreshDescription();
        }

        public void Initialize()
        {
            // RefreshIcons and RefreshName read m_firstEnhanceData, so LoadFirstEnhanceData must
            // run before this.
            RefreshIcons();
            RefreshName();
            RefreshCurrencyPrice();

            DeselectedIcons();
            DeselectDescription();
        }

        private void RefreshIcons()
        {
            int level = GameApp.data.enhance.GetLevel(m_firstEnhanceTID);

            // Icon i shows level + i, so two icons at level 2 read 2 and 3, the current and next
            // levels. At level 0 the first icon shows no number.
            for (int i = 0; i < EnhanceIcons.Length; i++)
            {
                EnhanceIcons[i].SetIcon(m_firstEnhanceData.WeaponName, m_firstEnhanceData.Name);
                EnhanceIcons[i].SetLevel(level + i);
            }
        }

        private void SelectedIcons()
        {
            // The second icon previews the next level. It is hidden at maximum level or when
            // nothing is owned, and shown otherwise.
            if (EnhanceIcons.Length > 1)
            {
                if (GameApp.data.enhance.CheckMaxLevel(m_firstEnhanceTID))
                {
                    EnhanceIcons[1].SetActive(false);
                }
                else
                {
                    int level = GameApp.data.enhance.GetLevel(m_firstEnhanceTID);
                    EnhanceIcons[1].SetActive(level != 0);
                }
            }
        }

        private void DeselectedIcons()
        {
            if (EnhanceIcons.Length > 1)
            {
                EnhanceIcons[1].SetActive(false);
            }
        }

        private void RefreshName()
        {
            if (WeaponEnhanceNameText != null)
            {
                WeaponEnhanceNameText.SetWeaponEnhance(m_firstEnhanceTID);
            }
            SetNameColor(m_firstEnhanceData.WeaponName.ToTextColor());
        }

        private void SetNameColor(Color color)
        {
            if (WeaponEnhanceNameText != null)
            {
                WeaponEnhanceNameText.SetColor(color);
            }
        }

        private void RefreshDescription()
        {
            for (int i = 0; i < WeaponEnhanceDescTexts.Length; i++)
            {
                WeaponEnhanceDescTexts[i].SetActive(i < m_descriptionShowCount);
            }
        }

        private void SelectDescription()
        {
            int level = GameApp.data.enhance.GetLevel(m_firstEnhanceTID);

            for (int i = 0; i < WeaponEnhanceDescTexts.Length; i++)
            {
                WeaponEnhanceDescTexts[i].IsLocked = i >= level;
                WeaponEnhanceDescTexts[i].IsSelected = (i == level);
                WeaponEnhanceDescTexts[i].SetWeaponEnhance(m_firstEnhanceTID + i);
            }
        }

        private void DeselectDescription()
        {
            int level = GameApp.data.enhance.GetLevel(m_firstEnhanceTID);

            for (int i = 0; i < WeaponEnhanceDescTexts.Length; i++)
            {
                WeaponEnhanceDescTexts[i].IsLocked = i >= level;
                WeaponEnhanceDescTexts[i].IsSelected = false;
                WeaponEnhanceDescTexts[i].SetWeaponEnhance(m_firstEnhanceTID + i);
            }
        }

        public void SetCurrencyPrice()
        {
            // A custom price, once set, is never replaced by the data price.
            if (m_useCustomCurrency)
            {
                return;
            }

            if (m_currentEnhanceData != null)
            {
                Currency.Name = m_currentEnhanceData.BuyingCurrency;
                Currency.Value = m_currentEnhanceData.BuyingPrice;
            }
        }

        public void SetCurrencyPrice(CurrencyNames currencyName, int price)
        {
            if (Currency != null)
            {
                Currency.Name = currencyName;
                Currency.Value = price;
            }

            m_useCustomCurrency = true;
        }

        public void RefreshCurrencyPrice()
        {
            if (Currency != null)
            {
                // Level 5 shows max-level text without an icon. Missing data shows an empty,
                // icon-less price.
                if (Level == 5)
                {
                    Currency.DeactivateIcon();
                    Currency.SetMaxLevelText();
                    Currency.ResetTextColor();
                }
                else if (m_currentEnhanceData != null)
                {
                    Currency.ActivateIcon();
                    Currency.RefreshCurrencyIcon();
                    Currency.RefreshText();
                    Currency.RefreshFontColor();
                }
                else
                {
                    Currency.DeactivateIcon();
                    Currency.ResetText();
                }
            }
        }

        public void RefreshLockText()
        {
            if (LockedText != null)
            {
                string text = JsonDataManager.FindStringClone("NPCNeedAffinity");
                string npcName = NpcNames.Hank.ToString().GetSpeakerName();
                // The number is Index + 1, so the first card reads 1. It is formatted into the
                // localized string together with the speaker name.
                string number = (Index + 1).ToErrorString();
                string message = string.Format(text, npcName, number);
                LockedText.SetText(message);
            }
        }

        public void Select()
        {
            // Each animator trigger fires only if the controller defines it.
            UIAnimator.UpdateAnimatorTriggerIfExists("Select");
            SelectedBackgroundImage.gameObject.SetActive(true);
            SelectedIcons();
            SelectDescription();
        }

        public void Deselect()
        {
            UIAnimator.UpdateAnimatorTriggerIfExists("Deselect");
            SelectedBackgroundImage.gameObject.SetActive(false);
            DeselectedIcons();
            DeselectDescription();
        }

        public bool TryDecision()
        {
            // An affinity-locked card is refused before any currency check.
            if (m_isLocked)
            {
                return false;
            }

            if (Currency != null)
            {
                // True from TryUse reports success. Otherwise the price turns red and the Failed
                // trigger plays; a card without Currency always fails.
                if (GameApp.data.currency.TryUse(Currency.Name, Currency.Value))
                {
                    return true;
                }

                Currency.SetTextColor(Color.red);
            }

            UIAnimator.UpdateAnimatorTriggerIfExists("Failed");
            return false;
        }

        public void Decision()
        {
            // At maximum level nothing happens: no Use call, no level change and no redraw.
            if (GameApp.data.enhance.CheckMaxLevel(m_firstEnhanceTID))
            {
                return;
            }

            UIAnimator.UpdateAnimatorTriggerIfExists("Decision");
            GameApp.data.currency.Use(Currency.Name, Currency.Value);
            AddEnhance();
            // AddEnhance has already incremented Level, so this loads the next TID. Example: Level
            // 2 adds TID 102, becomes 3, and loads 103. When Level reaches 5, RefreshCurrencyPrice
            // switches to the max-level display.
            LoadCurrentEnhanceData(m_firstEnhanceTID + Level);
            SelectedIcons();
            RefreshIcons();
            SelectDescription();
            SetCurrencyPrice();
            RefreshCurrencyPrice();
        }

        private void AddEnhance()
        {
            // Records the TID of the next level, then counts it as owned.
            GameApp.data.enhance.Add(m_firstEnhanceTID + Level);
            Level++;
        }

        public void Lock()
        {
            m_isLocked = true;
            WeaponEnhanceNameText.SetColor(Color.gray);
            // The locked look uses Normal-grade art and gray tints; each sprite is swapped only
            // when one is found.
            Sprite gradeImage = SpriteEx.GetGradeBackground(GradeNames.Normal);
            if (gradeImage != null)
            {
                BackgroundImage.SetSprite(gradeImage);
            }
            gradeImage = SpriteEx.GetGradeOutline(GradeNames.Normal);
            if (gradeImage != null)
            {
                SelectedBackgroundImage.SetSprite(gradeImage);
            }
            gradeImage = SpriteEx.GetGradeInline(GradeNames.Normal);
            if (gradeImage != null)
            {
                for (int i = 0; i < InlineImages.Length; i++)
                {
                    InlineImages[i].SetSprite(gradeImage);
                }
            }
            PriceBackground.SetColor(Color.gray);

            for (int i = 0; i < EnhanceIcons.Length; i++)
            {
                EnhanceIcons[i].ActivateLock();
            }

            RefreshLockText();
            LockedGroup.SetActive(true);
        }

        public void Unlock()
        {
            m_isLocked = false;
            if (m_firstEnhanceData != null)
            {
                WeaponEnhanceNameText.SetColor(m_firstEnhanceData.WeaponName.ToTextColor());
            }
            Sprite gradeImage = SpriteEx.GetGradeBackground(GradeNames.Active);
            if (gradeImage != null)
            {
                BackgroundImage.SetSprite(gradeImage);
            }
            gradeImage = SpriteEx.GetGradeOutline(GradeNames.Active);
            if (gradeImage != null)
            {
                SelectedBackgroundImage.SetSprite(gradeImage);
            }
            gradeImage = SpriteEx.GetGradeInline(GradeNames.Active);
            if (gradeImage != null)
            {
                for (int i = 0; i < InlineImages.Length; i++)

                {
                    InlineImages[i].SetSprite(gradeImage);
                }
            }
            // Restores Active-grade art, the weapon's name color and a fixed hex price tint, and
            // hides every lock overlay.
            PriceBackground.SetColor("734B00".HexToColor());

            for (int i = 0; i < EnhanceIcons.Length; i++)
            {
                EnhanceIcons[i].DeactiveLock();
            }

            LockedGroup.SetActive(false);
        }
    }
}
