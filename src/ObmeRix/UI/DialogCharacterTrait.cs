/*
 * Runs the character trait dialog. AutoGetComponents gathers every type card's step cards into one
 * flat Cards array. Directional input moves _selectedIndex over that array, and the focused card
 * and the Information panel are kept on the same trait. Input is read each LateUpdate until the
 * dialog is decided. Decide and upgrade requests pass through Information's TryDecide and
 * TryUpgrade gates. An upgrade then refreshes points, currency and the selected card, plays its
 * success effect and attempts a decide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogCharacterTrait : XDialog
    {
        /// <summary>
        /// Row stride of Cards for vertical moves. With 14, index 20 moves up to 6 and down to 34.
        /// </summary>
        public int UpDownIndex = 14;

        // [ 컴포넌트 참조 ]

        public UCPortrait Portrait;
        /// <summary>
        /// Flat array indexed by _selectedIndex. Movement skips entries whose TraitName is None.
        /// </summary>
        public UCCharacterTraitCard[] Cards;
        public UCCharacterTraitTypeCard[] TypeCards;
        public UCCharacterTraitUnlockLevel[] Unlocks;
        public UCCharacterTraitPoint Point;
        public UCCharacterTraitInformation Information;
        public UCCurrency Currency;

        // [ XDialog ]

        public override DialogNames DialogName
        {
            get
            {
                return DialogNames.CharacterTrait;
            }
        }

        /// <summary> 컴포넌트 자동 찾기 </summary>
        public override void AutoGetComponents()
        {
            Portrait = GetComponentInChildren<UCPortrait>();

            TypeCards = GetComponentsInChildren<UCCharacterTraitTypeCard>();

            Unlocks = GetComponentsInChildren<UCCharacterTraitUnlockLevel>();

            Point = GetComponentInChildren<UCCharacterTraitPoint>();

            Information = GetComponentInChildren<UCCharacterTraitInformation>();

            if (TypeCards != null)
            {
                List<UCCharacterTraitCard> list = new List<UCCharacterTraitCard>();
                // Cards are ordered by step, then by type card: every type card's step-1 cards,
                // then all step-2 cards, up to step 4. A type card without a given step adds
                // nothing for that step.
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 0; j < TypeCards.Length; j++)
                    {
                        UCCharacterTraitStep step = TypeCards[j].GetStep(i);
                        if (step != null)
                        {
                            list.AddRange(step.Cards);
                        }
                    }
                }

                Cards = list.ToArray();
            }

            Currency = this.FindComponent<UCCurrency>("#Top/Currency Group/UCCurrency");
        }

        /// <summary> 오브젝트 이름 변경 </summary>
        public override void AutoNaming()
        {
        }

        protected void LateUpdate()
        {
            if (this._isDecided)
            {
                return;
            }

            UpdateInput();
        }

        /// <summary>
        /// Scans left from the previous index and takes the first valid card. If none is valid, the
        /// selection stays. For example, from 5, with card 4 None and card 3 valid, the selection
        /// becomes 3. At index 0 the clamp gives 0, so nothing happens.
        /// </summary>
        protected override void MoveLeft()
        {
            int a = Mathf.Clamp(_selectedIndex - 1, 0, Cards.Length - 1);
            if (_selectedIndex != a)
            {
                for (int i = a; i >= 0; i--)
                {
                    if (CheckIsVaildCard(i))
                    {
                        _selectedIndex = i;
                        _isMove = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors MoveLeft toward the end of Cards. At the last index, or when only None entries
        /// follow, the selection is unchanged.
        /// </summary>
        protected override void MoveRight()
        {
            int a = Mathf.Clamp(_selectedIndex + 1, 0, Cards.Length - 1);
            if (_selectedIndex != a)
            {
                for (int i = a; i < Cards.Length; i++)
                {
                    if (CheckIsVaildCard(i))
                    {
                        _selectedIndex = i;
                        _isMove = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only from the second row on, then tries the same column in each earlier row. With
        /// stride 14, from 30 it tries 16 and then 2.
        /// </summary>
        protected override void MoveUp()
        {
            if (_selectedIndex > UpDownIndex - 1)
            {
                int a = _selectedIndex - UpDownIndex;
                if (_selectedIndex != a)
                {
                    for (int i = a; i >= 0; i -= UpDownIndex)
                    {
                        if (CheckIsVaildCard(i))
                        {
                            _selectedIndex = i;
                            _isMove = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when a full row lies below. With 40 cards and stride 14, from 3 it tries 17
        /// and then 31, taking the first valid one.
        /// </summary>
        protected override void MoveDown()
        {
            if (_selectedIndex < Cards.Length - UpDownIndex)
            {
                int a = _selectedIndex + UpDownIndex;
                if (_selectedIndex != a)
                {
                    for (int i = a; i < Cards.Length; i += UpDownIndex)
                    {
                        if (CheckIsVaildCard(i))
                        {
                            _selectedIndex = i;
                            _isMove = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The new card is focused and Information is set up for its trait before all other cards
        /// are unfocused.
        /// </summary>
        protected override void OnMove()
        {
            SelectedCard();
            UnselectedCard();
            base.OnMove();
        }

        /// <summary>
        /// After a successful decide, every card recolours its icon, because RefreshIconColor
        /// depends on preset membership.
        /// </summary>
        protected override void Decide()
        {
            if (Information != null)
            {
                if (Information.TryDecide())
                {
                    Information.Decide();

                    OnSeclet();

                    for (int i = 0; i < Cards.Length; i++)
                    {
                        Cards[i].RefreshIconColor();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when Information accepts the upgrade step; it then shows
        /// UICommand.upgradeRate on the bar.
        /// </summary>
        protected override bool TryUpgrade()
        {
            if (Information != null)
            {
                if (Information.TryUpgrade())
                {
                    SetUpgradeProgressBarFillAmount();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Information applies the upgrade and resets its bar to 0. Points and the selected card
        /// are refreshed, the success effect plays and the hold is reset. Decide runs last and
        /// still passes through Information.TryDecide.
        /// </summary>
        protected override void Upgrade()
        {
            base.Upgrade();

            if (Information != null)
            {
                Information.Upgrade();
                Information.SetUpgradeProgressBarFillAmount(0f);

                if (Currency != null)
                {
                    Currency.RefreshText();
                }
            }

            RefreshPassivePoint();
            RefreshSelectedCard();
            SuccessSelectedCard();
            ResetHold();

            OnSuccess();

            Decide();
        }

        private void SetUpgradeProgressBarFillAmount()
        {
            if (Information != null)
            {
                Information.SetUpgradeProgressBarFillAmount(UICommand.upgradeRate);
            }
        }

        // [ 인터페이스 ]

        public override void Open()
        {
            base.Open();

            _selectedIndex = 1;
        }

        /// <summary>
        /// Portrait, TypeCards and Unlocks are used without null checks. Focus and Information are
        /// then synced to _selectedIndex.
        /// </summary>
        public override void Setup(object[] param)
        {
            Portrait.Setup();

            for (int i = 0; i < TypeCards.Length; i++)
            {
                TypeCards[i].Setup();
            }

            for (int i = 0; i < Unlocks.Length; i++)
            {
                Unlocks[i].Setup();
            }

            if (Point != null)
            {
                Point.Refresh();
            }

            SelectedCard();
            UnselectedCard();

            if (Currency != null)
            {
                Currency.RefreshText();
            }
        }

        private void PlayCardDecisionFailure()
        {
            if (Cards.Length > _selectedIndex)
            {
                Cards[_selectedIndex].Failure();
            }
        }

        private void SelectedCard()
        {
            if (Cards.Length > _selectedIndex)
            {
                Cards[_selectedIndex].Select();
            }

            Information.TraitName = Cards[_selectedIndex].TraitName;
            Information.Setup();
        }

        private void UnselectedCard()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                if (i != _selectedIndex)
                {
                    Cards[i].Unselect();
                }
            }
        }

        private void RefreshPassivePoint()
        {
            if (Point != null)
            {
                Point.Refresh();
            }
        }

        private void RefreshSelectedCard()
        {
            if (Cards.Length > _selectedIndex)
            {
                Cards[_selectedIndex].Refresh();
            }
        }

        private void SuccessSelectedCard()
        {
            if (Cards.Length > _selectedIndex)
            {
                Cards[_selectedIndex].Success();
            }
        }

        /// <summary>
        /// Valid means the index lies inside Cards and its TraitName is not None. Negative or
        /// past-end indices return false before the array is read.
        /// </summary>
        private bool CheckIsVaildCard(int index)
        {
            return (index >= 0) && (Cards.Length > index) && (Cards[index].IsVaild());
        }
    }
}
