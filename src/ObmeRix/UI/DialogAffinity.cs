/*
 * Runs the affinity menu, a vertical list of affinity cards that the player moves through with up
 * and down input and upgrades by holding the upgrade command. Each change of selection goes
 * through OnMove. OnMove re-reads the currency, the highlight and every card, then tweens the card
 * group so the selected card stays in view. An upgrade takes two steps. TryUpgrade asks the
 * current card whether it can level and mirrors the hold progress on that card's bar. Upgrade then
 * has the card spend currency and level up before the whole dialog refreshes.
 */
using DG.Tweening;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogAffinity : XDialog
    {
        private const float LAYOUT_MOVE_DURATION = 0.5f;

        public Transform CardGroup;
        public UCCurrency MyCurrency;
        public UCAffinityCard[] Cards;

        /// <summary>
        /// Null when the index is past the last card, for example when no cards were found.
        /// </summary>
        private UCAffinityCard CurrentCard => Cards.Length > _selectedIndex
                    ? Cards[_selectedIndex]
                    : null;
        public override DialogNames DialogName => DialogNames.Affinity;

        public override void AutoGetComponents()
        {
            Cards = GetComponentsInChildren<UCAffinityCard>();
        }

        public override void AutoSetting()
        {
            if (Cards == null)
                return;
            for (int i = 0; i < Cards.Length; i++)
            {
                // Cards are matched to GameDefine.AFFINITY_NPCS by child order, so that array
                // needs at least as many entries as there are cards.
                Cards[i].NPCName = GameDefine.AFFINITY_NPCS[i];
            }

            MaxIndex = Cards.Length - 1;
        }

        protected void LateUpdate()
        {
            // Input is no longer read once a choice has been decided.
            if (_isDecided == false)
            {
                UpdateInput();
            }
        }

        public override void Setup(object[] param)
        {
            Refresh();
            MoveLayout();

            GameApp.data.affinity.TryAddAchievements();
        }

        protected override void MoveUp()
        {
            // Clamped at 0. _isMove is raised only when the index actually changes, so pressing up
            // on the first card does nothing.
            int selectedIndex = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != selectedIndex)
            {
                _selectedIndex = selectedIndex;
                _isMove = true;
            }
        }

        protected override void MoveDown()
        {
            // Clamped at MaxIndex, set in AutoSetting to the last card. Pressing down on the last
            // card leaves _isMove untouched.
            int selectedIndex = Mathf.Min(MaxIndex, _selectedIndex + 1);
            if (_selectedIndex != selectedIndex)
            {
                _selectedIndex = selectedIndex;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            Refresh();
            MoveLayout();
        }

        protected void MoveLayout()
        {
            if (this.CardGroup != null)
            {
                this.CardGroup.DOLocalMove(GetCardPosition(), LAYOUT_MOVE_DURATION);
            }
        }

        /// <summary>
        /// Keeps the selection in view. The first two cards need no scroll, each middle card
        /// scrolls 220 units per step past the first, and the last card reuses the offset of the
        /// one before it. With 5 cards, indexes 0 and 1 give 0, index 2 gives 220, index 3 gives
        /// 440, and the last index 4 gives 220 * 2 = 440.
        /// </summary>
        private Vector3 GetCardPosition()
        {
            if (_selectedIndex < 2)
            {
                return new Vector3(0f, 0f);
            }

            if (_selectedIndex < Cards.Length - 1)
            {
                return new Vector3(0f, 220 * (_selectedIndex - 1));
            }

            return new Vector3(0f, 220 * (_selectedIndex - 2));
        }

        protected override bool TryUpgrade()
        {
            if (this.CurrentCard != null && this.CurrentCard.TryUpgrade())
            {
                // Hold progress is shown on the selected card's own bar only after the card
                // confirms it can level.
                SetUpgradeProgressBarFillAmount();
                return true;
            }

            return false;
        }

        protected override void Upgrade()
        {
            base.Upgrade();
            OnSuccess();

            if (this.CurrentCard != null)
            {
                this.CurrentCard.Upgrade();
                // Clears that card's bar after the level-up. Refresh then redraws the dialog
                // currency so the spent amount shows.
                this.CurrentCard.SetUpgradeProgressBarFillAmount(0f);
                Refresh();
            }

            ResetHold();
        }

        private void SetUpgradeProgressBarFillAmount()
        {
            if (this.CurrentCard != null)
            {
                this.CurrentCard.SetUpgradeProgressBarFillAmount(this.UICommand.upgradeRate);
            }
        }

        private void Refresh()
        {
            RefreshCurrency();
            RefreshSelect();
            RefreshCard();
        }

        private void RefreshCard()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                Cards[i].Refresh();
            }
        }

        private void RefreshCurrency()
        {
            if (this.MyCurrency != null)
            {
                this.MyCurrency.RefreshText();
            }
        }

        /// <summary>
        /// Only the selected card shows its highlight, and every other card is cleared on each
        /// refresh.
        /// </summary>
        private void RefreshSelect()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    Cards[i].Select();
                }
                else
                {
                    Cards[i].Deselect();
                }
            }
        }
    }
}
