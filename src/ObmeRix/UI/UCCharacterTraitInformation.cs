/*
 * Displays one character trait: its name, icon, lock, level, description, warning, price and
 * whether the upgrade input is offered. It combines the static data looked up by TraitName
 * (DataTrait) with the player's owned state (InfoTrait, which is null when the trait is not
 * owned). Setup loads the data, and Refresh re-reads the owned state and redraws every part.
 * Refresh must follow any state change; Upgrade calls it itself. TryUpgrade/Upgrade and
 * TryDecide/Decide are check-then-act pairs: the caller runs the Try method first, because Upgrade
 * spends currency without checking again.
 */
namespace ObmeRix.UI
{
    using System.Text;

    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Data;
    using Data.Game;

    public class UCCharacterTraitInformation : XBehaviour
    {
        /// <summary>
        /// Filled with the trait type to build the string key of the block notice.
        /// </summary>
        private const string TRAIT_NOTICE_FORMAT = "CharacterTrait_Block_Notice_{0}";

        public TraitNames TraitName;

        public UCBaseImage TraitNameBackground;
        public UCBaseText TraitNameText;

        public UCBaseText TraitLevelText;
        public UCBaseText SlashText;
        public UCBaseText TraitMaxLevelText;
        public UCBaseText TraitMaxText;

        public UCBaseImage TraitIcon;
        public UCBaseImage Lock;

        public UCBaseImage CurrencyBackground;
        public UCBaseText CurrencyPurposeText;
        public UCCurrency Currency;

        public UCBaseText TraitDescText;

        public UCBaseText WarningText;

        public Transform InputGroup;
        public UIProgressBar UpgradeProgressBar;
        public UIInputIcon InputIcon;
        public UCBaseText InputText;
        public UCBaseText HoldText;

        public Transform BlockGroup;
        public UCBaseText BlockNoticeText;

        /// <summary>
        /// Static trait data cloned from JSON by Setup; several helpers read it without a null
        /// check, so Setup must run before Refresh.
        /// </summary>
        private CharacterTraitData DataTrait;
        /// <summary>
        /// The player's owned trait, re-read on every Refresh; null means not owned, and most
        /// helpers branch on this.
        /// </summary>
        private XCharacterTrait InfoTrait;

        /// <summary>
        /// Cost of the next upgrade, computed by RefreshPrice and used by TryUpgrade, Upgrade and
        /// the currency display.
        /// </summary>
        private int m_price;

        private int CurrentCharacterTID => GameApp.data.character.CurrentCharacterTID;

        public override void AutoGetComponents()
        {
            {
                TraitNameBackground = this.FindComponent<UCBaseImage>("#Trait Name/Trait Name Background");
                TraitNameText = this.FindComponent<UCBaseText>("#Trait Name/Trait Name Text");
            }
            {
                TraitIcon = this.FindComponent<UCBaseImage>("#Trait Icon/Icon");
                Lock = this.FindComponent<UCBaseImage>("#Trait Icon/Lock Mask/Lock");
                TraitLevelText = this.FindComponent<UCBaseText>("#Trait Icon/#Level/Level Text");
                SlashText = this.FindComponent<UCBaseText>("#Trait Icon/#Level/Slash Text");
                TraitMaxLevelText = this.FindComponent<UCBaseText>("#Trait Icon/#Level/MaxLevel Text");
                TraitMaxText = this.FindComponent<UCBaseText>("#Trait Icon/#Level/Max Text");
            }
            {
                CurrencyBackground = this.FindComponent<UCBaseImage>("#Currency/Currency Background");
                CurrencyPurposeText = this.FindComponent<UCBaseText>("#Currency/Currency Purpose");
                Currency = GetComponentInChildren<UCCurrency>();
            }

            TraitDescText = this.FindComponent<UCBaseText>("Trait Desc Text");
            WarningText = this.FindComponent<UCBaseText>("Trait Warning Text");

            InputGroup = transform.Find("#Input");

            InputIcon = GetComponentInChildren<UIInputIcon>();
            InputText = this.FindComponent<UCBaseText>("#Input/Input Text");
            HoldText = this.FindComponent<UCBaseText>("#Input/Input Text/Hold Text");

            BlockGroup = transform.Find("#Block");
            // A child named #Block is required here; the notice text is the first UCBaseText found
            // under it.
            BlockNoticeText = BlockGroup.GetComponentInChildren<UCBaseText>();
        }

        public override void AutoSetting() => Setup();

        public void Setup()
        {
            DataTrait = JsonDataManager.FindCharacterTraitDataClone(TraitName);
            Refresh();
        }

        /// <summary>
        /// Nothing happens when no progress bar is assigned; AutoGetComponents does not look this
        /// field up.
        /// </summary>
        public void SetUpgradeProgressBarFillAmount(float upgradeRate)
        {
            if (UpgradeProgressBar != null)
            {
                UpgradeProgressBar.SetFillAmount(upgradeRate);
            }
        }

        /// <summary>
        /// 강화 시도
        /// </summary>
        public bool TryUpgrade() => CheckLevelUp(m_price);

        /// <summary>
        /// 강화
        /// </summary>
        public void Upgrade()
        {
            // The scaled price from the last Refresh is spent. The trait is added for the current
            // character if it is not yet in the trait data, then its level is raised. Refresh then
            // recomputes the price for the next level.
            GameApp.data.currency.Use(DataTrait.Currency, m_price);
            if (!GameApp.data.trait.ContainsKey(TraitName))
            {
                GameApp.data.trait.Add(CurrentCharacterTID, TraitName);
            }
            GameApp.data.trait.Upgrade(TraitName);
            Refresh();
        }

        /// <summary>
        /// 선택 시도
        /// </summary>
        public bool TryDecide()
        {
            // Only an owned trait can be decided, and not when it already sits in the preset slot
            // for its type and step.
            if (InfoTrait == null)
            {
                return false;
            }
            if (GameApp.data.trait.GetTraitInPreset(DataTrait.Type.Enum32ToInt(), DataTrait.Step) == DataTrait.TID)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 선택
        /// </summary>
        public void Decide()
        {
            if (InfoTrait != null)
            {
                // The trait type's integer value selects the preset, and Step selects the slot
                // inside it.
                int presetIndex = DataTrait.Type.Enum32ToInt();
                GameApp.data.trait.SetTraitInPreset(presetIndex, DataTrait.Step, DataTrait.TID);
            }
        }

        private bool CheckLevelUp(int price)
        {
            // The order of checks is: blocked, character level too low, already at max level,
            // cannot afford. Any one of them fails the upgrade.
            if (DataTrait.IsBlock)
            {
                return false;
            }
            if (DataTrait.UnlockCharacterLevel > GameApp.data.character.Level)
            {
                return false;
            }

            if (InfoTrait != null)
            {
                if (InfoTrait.Level >= DataTrait.MaxLevel)
                {
                    return false;
                }

                // TryUse serves as the affordability check. Owned traits are checked against the
                // scaled price passed in, unowned ones against the base Price.
                if (!GameApp.data.currency.TryUse(DataTrait.Currency, price))
                {
                    return false;
                }
            }
            else
            {
                if (!GameApp.data.currency.TryUse(DataTrait.Currency, DataTrait.Price))
                {
                    return false;
                }
            }

            return true;
        }

        private void Refresh()
        {
            // The owned state is read first because every refresh below depends on it.
            // RefreshPrice must run before RefreshCurrency, which shows m_price.
            InfoTrait = GameApp.data.trait.Find(TraitName);

            RefreshPrice();

            SetTraitNameText(StringGetter.GetTraitName(TraitName));

            SetTraitNameBackground();

            RefreshTraitIconColor();
            SetTraitIconSprite();

            RefreshLock();

            RefreshTraitLevelText();

            RefreshTraitDescText();

            RefreshTraitWarningText();

            RefreshTraitBlock();
            RefreshTraitInput();
            RefreshCurrency();
        }

        private void RefreshPrice()
        {
            if (DataTrait != null)
            {
                m_price = DataTrait.Price;
                if (InfoTrait != null)
                {
                    // The price grows linearly with level: with Price 100 and AddPrice 20, level 1
                    // costs 100 and level 3 costs 100 + 20 × 2 = 140.
                    m_price += DataTrait.AddPrice * (InfoTrait.Level - 1);
                }
            }
        }

        private void SetTraitNameText(string content)
        {
            if (TraitNameText != null)
            {
                TraitNameText.SetText(content);
            }
        }

        private void SetTraitNameBackground()
        {
            if (TraitNameBackground != null && DataTrait != null)
            {
                TraitNameBackground.SetColor(DataTrait.Type.ToColor(0.5f));
            }
        }

        #region Level

        /// <summary>
        /// There are three display states. At level 0 or not owned, the text reads "0 / max" in
        /// gray. At max level or above, only "Max" shows, in yellow. In between, the level is
        /// yellow and "/ max" is white. Passing null clears the parts that are not used.
        /// </summary>
        private void RefreshTraitLevelText()
        {
            if (InfoTrait != null)
            {
                if (InfoTrait.Level == 0)
                {
                    SetTraitLevelText("0");
                    SetSlashText("/");
                    SetTraitMaxLevelText(DataTrait.MaxLevel.ToString());
                    SetMaxText(null);
                    SetTraitLevelTextColor(Color.gray);
                }
                else if (InfoTrait.Level >= DataTrait.MaxLevel)
                {
                    SetTraitLevelText(null);
                    SetSlashText(null);
                    SetTraitMaxLevelText(null);
                    SetMaxText("Max");
                    SetTraitLevelTextColor(Color.yellow);
                }
                else
                {
                    SetTraitLevelText(InfoTrait.Level.ToColorString(Color.yellow));
                    SetSlashText("/");
                    SetTraitMaxLevelText(DataTrait.MaxLevel.ToString());
                    SetMaxText(null);
                    SetTraitLevelTextColor(Color.white);
                }
            }
            else
            {
                if (DataTrait != null)
                {
                    SetTraitLevelText("0");
                    SetSlashText("/");
                    SetTraitMaxLevelText(DataTrait.MaxLevel.ToString());
                    SetMaxText(null);
                    SetTraitLevelTextColor(Color.gray);
                }
            }
        }

        private void SetTraitLevelText(string content)
        {
            if (TraitLevelText != null)
            {
                TraitLevelText.SetText(content);
            }
        }

        private void SetTraitMaxLevelText(string content)
        {
            if (TraitMaxLevelText != null)
            {
                TraitMaxLevelText.SetText(content);
            }
        }

        private void SetSlashText(string content)
        {
            if (SlashText != null)
            {
                SlashText.SetText(content);
            }
        }

        private void SetMaxText(string content)
        {
            if (TraitMaxText != null)
            {
                TraitMaxText.SetText(content);
            }
        }

        private void SetTraitLevelTextColor(Color color)
        {
            if (TraitLevelText != null)
            {
                TraitLevelText.SetColor(color);
            }
        }

        #endregion Level

        #region TraitDesc

        /// <summary>
        /// One builder is reused across refreshes and is cleared at the start of each description
        /// update.
        /// </summary>
        private StringBuilder m_stringBuilder = new StringBuilder();

        private void RefreshTraitDescText()
        {
            if (InfoTrait != null)
            {
                SetTraitDescText(InfoTrait.Level, DataTrait.MaxLevel);
            }
            else
            {
                if (DataTrait != null)
                {
                    // An unowned trait previews its level 1 description.
                    SetTraitDescText(1, DataTrait.MaxLevel);
                }
            }
        }

        /// <param name="currentLevel">보유한 레벨</param>
        private void SetTraitDescText(int currentLevel, int maxLvel)
        {
            if (TraitDescText != null)
            {
                m_stringBuilder.Clear();

                // The values are taken at currentLevel. For a level-0 trait the header shows level
                // 1, and both header and body are drawn in the disabled style.
                float[] values = TraitName.GetValuesForString(currentLevel);
                string body = StringGetter.GetSelectedTraitDesc(TraitName, values);
                if (!string.IsNullOrEmpty(body))
                {
                    if (currentLevel == 0)
                    {
                        string header = StringGetter.GetLevel(currentLevel + 1);
                        m_stringBuilder.AppendLine(header.ToDisableString());
                        m_stringBuilder.Append(body.ToDisableString());
                    }
                    else
                    {
                        string header = StringGetter.GetColorLevel(currentLevel);
                        m_stringBuilder.AppendLine(header);
                        m_stringBuilder.Append(body);
                    }
                }

                // An empty body leaves the builder empty, which clears the previous description.
                TraitDescText.SetText(m_stringBuilder.ToString());
            }
        }
        #endregion TraitDesc

        #region Warning

        private void RefreshTraitWarningText()
        {
            // The order of precedence is: max level shows no warning; a character level that is
            // too low shows the level warning; a failed CheckConditionTrait shows nothing; a base
            // Price that cannot be afforded shows the lack-of-goods warning.
            if (InfoTrait != null)
            {
                if (DataTrait.MaxLevel <= InfoTrait.Level)
                {
                    SetTraitWarningText(null);
                    return;
                }
            }

            if (DataTrait.UnlockCharacterLevel > GameApp.data.character.Level)
            {
                string body = JsonDataManager.FindStringClone("Warning_CharacterBelowLevel");
                // The unlock level fills the {0} placeholder of the localized text.
                string content = string.Format(body, DataTrait.UnlockCharacterLevel);
                SetTraitWarningText(content);
                return;
            }

            if (!GameApp.data.trait.CheckConditionTrait(DataTrait.TID))
            {
                SetTraitWarningText(null);
                return;
            }

            if (!GameApp.data.currency.TryUse(DataTrait.Currency, DataTrait.Price))
            {
                string content = JsonDataManager.FindStringClone("Warning_LackOfGoods");
                SetTraitWarningText(content);
                return;
            }

            SetTraitWarningText(null);
        }

        private void SetTraitWarningText(string content)
        {
            if (WarningText != null)
            {
                WarningText.SetText(content);
            }
        }

        #endregion Warning

        private void RefreshTraitBlock()
        {
            if (BlockGroup != null)
            {
                BlockGroup.gameObject.SetActive(DataTrait.IsBlock);
            }

            if (DataTrait.IsBlock && BlockNoticeText != null)
            {
                // The notice key is built from the trait type's enum name.
                string content = JsonDataManager.FindStringClone(string.Format(TRAIT_NOTICE_FORMAT, DataTrait.Type));
                BlockNoticeText.SetText(content);
            }
        }

        /// <summary>
        /// Input 업데이트
        /// </summary>
        private void RefreshTraitInput()
        {
            // The input starts hidden, so every early return below leaves it hidden.
            InputGroup.gameObject.SetActive(false);

            if (DataTrait.UnlockCharacterLevel > GameApp.data.character.Level)
            {
                // 캐릭터 레벨 부족
                return;
            }

            // When CheckConditionTrait fails, only unowned traits go on to show the input. When it
            // passes, at least one trait point and an affordable base Price are both required.
            if (!GameApp.data.trait.CheckConditionTrait(DataTrait.TID))
            {
                if (InfoTrait != null)
                {
                    // 조건 부족
                    return;
                }
            }
            else
            {
                if (GameApp.data.trait.Point < 1)
                {
                    // 강화포인트 부족
                    return;
                }

                if (!GameApp.data.currency.TryUse(DataTrait.Currency, DataTrait.Price))
                {
                    // 재화 부족
                    return;
                }
            }

            // An owned trait below max level shows "Upgrade"; at max level the input stays hidden.
            if (InfoTrait != null)
            {
                // 보유 상태
                if (InfoTrait.Level < DataTrait.MaxLevel)
                {
                    // 강화 가능 상태
                    InputGroup.gameObject.SetActive(true);
                    string content = JsonDataManager.FindStringClone("Upgrade");
                    SetTraitInputText(content);
                }
                else
                {
                    // 강화 불가능 상태 (연결된 특성이 없음)
                    InputGroup.gameObject.SetActive(false);
                }
            }
            else
            {
                // 미보유 상태
                InputGroup.gameObject.SetActive(true);
                string content = JsonDataManager.FindStringClone("Upgrade");
                SetTraitInputText(content);
            }
        }

        private void SetTraitInputText(string content)
        {
            if (InputText != null)
            {
                InputText.SetText(content);
            }
        }

        #region TraitIcon

        private void SetTraitIconSprite()
        {
            // When the sprite is missing the icon is hidden. Otherwise SetNativeSize resizes it to
            // the sprite.
            Sprite iconSprite = TraitName.GetTraitSprite();

            if (TraitIcon != null)
            {
                if (iconSprite != null)
                {
                    TraitIcon.SetActive(true);
                    TraitIcon.SetSprite(iconSprite);
                    TraitIcon.SetNativeSize();
                }
                else
                {
                    TraitIcon.SetActive(false);
                }
            }
        }

        private void DeactiveTraitIconSprite()
        {
            if (TraitIcon != null)
            {
                TraitIcon.SetActive(false);
            }
        }

        private void RefreshTraitIconColor()
        {
            // An owned trait uses its type color at full strength; an unowned one is grayed.
            if (InfoTrait != null)
            {
                // 보유 상태
                SetTraitIconColor(DataTrait.Type.ToColor());
            }
            else
            {
                // 미보유 상태
                GrayTraitIconColor();
            }
        }

        private void SetTraitIconColor(Color color)
        {
            if (TraitIcon != null)
            {
                TraitIcon.SetColor(color);
            }
        }

        private void GrayTraitIconColor()
        {
            if (TraitIcon != null)
            {
                TraitIcon.SetColor(Color.gray);
            }
        }

        #endregion TraitIcon

        #region Currency

        private void RefreshCurrency()
        {
            // The price is hidden at max level or when the trait has no currency; otherwise
            // m_price is shown.
            if (InfoTrait != null && InfoTrait.Level >= DataTrait.MaxLevel)
            {
                DeactivateCurrency();
            }
            else
            {
                if (DataTrait.Currency != CurrencyNames.None)
                {
                    ActivateCurrency();
                    SetCurrency(DataTrait.Currency);
                }
                else
                {
                    DeactivateCurrency();
                }
            }
        }

        private void SetCurrency(CurrencyNames currency)
        {
            if (Currency != null)
            {
                Currency.Name = currency;
                Currency.Value = m_price;
                Currency.RefreshCurrencyIcon();
                Currency.RefreshText();

                // The amount is white when affordable and red when not.
                if (GameApp.data.currency.TryUse(currency, m_price))
                {
                    Currency.SetTextColor(Color.white);
                }
                else
                {
                    Currency.SetTextColor(Color.red);
                }
            }
        }

        private void ActivateCurrency()
        {
            if (CurrencyBackground != null)
            {
                CurrencyBackground.SetActive(true);
            }
            if (CurrencyPurposeText != null)
            {
                CurrencyPurposeText.SetActive(true);
            }
            if (Currency != null)
            {
                Currency.SetActive(true);
            }
        }

        private void DeactivateCurrency()
        {
            if (CurrencyBackground != null)
            {
                CurrencyBackground.SetActive(false);
            }
            if (CurrencyPurposeText != null)
            {
                CurrencyPurposeText.SetActive(false);
            }
            if (Currency != null)
            {
                Currency.SetActive(false);
            }
        }

        #endregion Currency

        #region Lock

        private void RefreshLock()
        {
            if (DataTrait == null)
            {
                return;
            }

            // The lock shows only for an unowned trait whose unlock level is above the character's
            // level.
            if (InfoTrait != null)
            {
                DeactivateLock();
            }
            else
            {
                if (DataTrait.UnlockCharacterLevel <= GameApp.data.character.Level)
                {
                    DeactivateLock();
                }
                else
                {
                    ActivateLock();
                }
            }
        }

        private void ActivateLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(true);
            }
        }

        private void DeactivateLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(false);
            }
        }

        #endregion Lock
    }
}
