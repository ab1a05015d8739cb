/*
 * Shows and upgrades one character's affinity level as a card in the affinity dialog. The level is
 * read from the affinity store by TID, the numeric value of NPCName. That level drives the hearts,
 * the upgrade price, and whether the price and input group are visible. The dialog calls
 * TryUpgrade to check the level cap and the cube balance. It then calls Upgrade to spend cubes,
 * raise the level, unlock a character for player cards and redraw.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCAffinityCard : XBehaviour
    {
        private const int AFFINITY_MAX_LEVEL = 3;

        /// <summary>
        /// Player cards have a single level with a flat price of 5 cubes.
        /// </summary>
        private const int AFFINITY_PLAYER_MAX_LEVEL = 1;
        private const int AFFINITY_UPGRADE_PRICE_OF_PLAYER = 5;

        /// <summary>
        /// The NPC price grows by 6 for each level already reached: 3, 9 and 15 cubes for levels 1,
        /// 2 and 3.
        /// </summary>
        private const int AFFINITY_UPGRADE_PRICE_OF_NPC = 3;
        private const int AFFINITY_UPGRADE_ADD_PRICE_OF_NPC = 6;
        private const CurrencyNames AFFINITY_UPGRADE_CURRENCY = CurrencyNames.Cube;

        public bool IsPlayer;
        public NpcNames NPCName;

        public RectTransform Rect;
        public UIAffinityHeart[] AffinityHearts;
        public UCBaseText DescText;
        public UCBaseText ValueText;
        public UCPortrait Portrait;
        public UCCurrency CardCurrency;
        public UIProgressBar UpgradeProgressBar;
        public GameObject Selected;
        public GameObject InputGroup;
        public GameObject Decided;

        private int TID => NPCName.Enum32ToInt();

        public override void AutoGetComponents()
        {
            this.Rect = this.FindComponent<RectTransform>("Rect");

            this.AffinityHearts = GetComponentsInChildren<UIAffinityHeart>();
            this.DescText = this.FindComponent<UCBaseText>("Rect/#Desc/Desc Text");
            this.ValueText = this.FindComponent<UCBaseText>("Rect/#Values/Value Text");
            this.Portrait = GetComponentInChildren<UCPortrait>();
            this.CardCurrency = GetComponentInChildren<UCCurrency>();
            this.UpgradeProgressBar = GetComponentInChildren<UIProgressBar>();
        }

        public override void AutoSetting()
        {
            Refresh();
        }

        public void Refresh()
        {
            SetAffinity();

            SetPortrait();
            SetDescText();
            SetValueText();
            SetValueTextColor();

            int affinity = GameApp.data.affinity.FindAffinity(TID);
            var maxLevel = IsPlayer ? AFFINITY_PLAYER_MAX_LEVEL : AFFINITY_MAX_LEVEL;

            // At the cap, the price and the input prompt are hidden. Below it, the price shown is
            // for the next level; for example, an NPC card at level 1 shows 9.
            if (affinity >= maxLevel)
            {
                DeactivateCurrency();
                DeactivateInputGroup();
            }
            else
            {
                ActivateCurrency();
                ActivateInputGroup();
                RefreshCurrency(affinity);
            }

            ResetUpgradeProgressBarFillAmount();

            // Refresh always hides the decided marker, which is why Upgrade calls FlickerDecided
            // only after Refresh.
            if (this.Decided != null)
            {
                this.Decided.SetActive(false);
            }
        }

        private void SetAffinity()
        {
            if (AffinityHearts != null)
            {
                int affinity = GameApp.data.affinity.FindAffinity(TID);
                for (int i = 0; i < AffinityHearts.Length; ++i)
                {
                    this.AffinityHearts[i].IsPlayer = IsPlayer;
                    // Heart i is full when the level is above i, so level 2 fills hearts 0 and 1
                    // and leaves the rest empty.
                    this.AffinityHearts[i].Setup(affinity > i);
                }
            }
        }

        private void SetDescText()
        {
            if (this.DescText != null)
            {
                string desc = StringGetter.GetAffinityDesc(NPCName);
                this.DescText.SetText(desc);
            }
        }

        private void SetValueText()
        {
            if (this.ValueText != null)
            {
                string value = StringGetter.GetAffinityValue(NPCName, new float[] { 80f, 120f, 150f });
                this.ValueText.SetText(value);
            }
        }

        private void SetValueTextColor()
        {
            if (IsPlayer)
            {
                this.ValueText.SetColor(ColorEx.HexToColor("F259CD"));
            }
            else
            {
                this.ValueText.SetColor(ColorEx.HexToColor("05FE00"));
            }
        }

        private void SetPortrait()
        {
            if (this.Portrait != null)
            {
                this.Portrait.Setup(NPCName.ToString());
            }
        }

        private int GetPrice(int affinity)
        {
            if (IsPlayer)
            {
                return AFFINITY_UPGRADE_PRICE_OF_PLAYER;
            }
            else
            {
                if (affinity == 0)
                {
                    return AFFINITY_UPGRADE_PRICE_OF_NPC;
                }
                // Example: at level 2 an NPC upgrade costs 3 + 6 * 2 = 15.
                return AFFINITY_UPGRADE_PRICE_OF_NPC + (AFFINITY_UPGRADE_ADD_PRICE_OF_NPC * affinity);
            }
        }

        private void RefreshCurrency(int affinity)
        {
            if (this.CardCurrency != null)
            {
                // The price comes from the current level, so it matches what Upgrade will charge
                // for the next level.
                int price = GetPrice(affinity);
                this.CardCurrency.Value = price;
                this.CardCurrency.RefreshText();
                this.CardCurrency.RefreshFontColor();
            }
        }

        private void ActivateCurrency()
        {
            if (this.CardCurrency != null)
            {
                this.CardCurrency.SetActive(true);
            }
        }

        private void DeactivateCurrency()
        {
            if (this.CardCurrency != null)
            {
                this.CardCurrency.SetActive(false);
            }
        }

        public void Select()
        {
            if (this.Selected != null)
            {
                this.Selected.SetActive(true);
            }
        }

        public void Deselect()
        {
            if (this.Selected != null)
            {
                this.Selected.SetActive(false);
            }
        }

        /// <summary>
        /// Does not change the stored level; the level is raised only in Upgrade.
        /// </summary>
        public bool TryUpgrade()
        {
            int affinity = GameApp.data.affinity.FindAffinity(TID);
            return CheckLevelUp(affinity);
        }

        public void Upgrade()
        {
            int affinity = GameApp.data.affinity.FindAffinity(TID);
            int price = GetPrice(affinity);
            // Charges the price for the current level before raising it, so the amount matches the
            // one CheckLevelUp checked.
            GameApp.data.currency.Use(AFFINITY_UPGRADE_CURRENCY, price);

            // The first level-up creates the entry at 1, and later ones go through the store's
            // Upgrade.
            if (GameApp.data.affinity.ContainsKey(TID) == false)
            {
                GameApp.data.affinity.Add(TID, 1);
            }
            else
            {
                GameApp.data.affinity.Upgrade(TID);
            }

            GameApp.data.affinity.TryAddAchievements();

            // The level is stored before AddCharacter and Refresh read it. Refresh hides Decided
            // before FlickerDecided shows it again.
            AddCharacter();
            Refresh();
            FlickerDecided();
        }

        private bool CheckLevelUp(int affinity)
        {
            var maxLevel = IsPlayer ? AFFINITY_PLAYER_MAX_LEVEL : AFFINITY_MAX_LEVEL;
            if (affinity >= maxLevel)
            {
                return false;
            }

            int price = GetPrice(affinity);
            // Returns false when the currency store's TryUse fails for this price.
            if (GameApp.data.currency.TryUse(AFFINITY_UPGRADE_CURRENCY, price) == false)
            {
                return false;
            }

            return true;
        }

        public void SetUpgradeProgressBarFillAmount(float upgradeRate)
        {
            if (this.UpgradeProgressBar != null)
            {
                this.UpgradeProgressBar.SetFillAmount(upgradeRate);
            }
        }

        public void ResetUpgradeProgressBarFillAmount()
        {
            if (this.UpgradeProgressBar != null)
            {
                this.UpgradeProgressBar.SetFillAmount(0f);
            }
        }

        #region Input Group

        private void ActivateInputGroup()
        {
            if (this.InputGroup != null)
            {
                this.InputGroup.SetActive(true);
            }
        }

        private void DeactivateInputGroup()
        {
            if (this.InputGroup != null)
            {
                this.InputGroup.SetActive(false);
            }
        }

        #endregion Input Group

        private void AddCharacter()
        {
            // Only player cards unlock a playable character, and only for the three names handled
            // here; any other name adds nothing.
            if (IsPlayer)
            {
                switch (NPCName)
                {
                    case NpcNames.Darcy:
                        GameApp.data.character.AddCharacter(CharacterNames.Darcy);
                        break;
                    case NpcNames.Jenny:
                        GameApp.data.character.AddCharacter(CharacterNames.Jenny);
                        break;
                    case NpcNames.Zett:
                        GameApp.data.character.AddCharacter(CharacterNames.Zett);
                        break;
                }
            }
        }

        private void FlickerDecided()
        {
            if (this.Decided != null)
            {
                this.Decided.SetActive(true);
                // The marker is shown for 0.2 seconds and then hidden by a delayed callback.
                CoroutineNextTimer(0.2f, () =>
                {
                    this.Decided.SetActive(false);
                }
                );
            }
        }
    }
}
