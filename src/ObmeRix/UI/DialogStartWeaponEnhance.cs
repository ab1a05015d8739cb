/*
 * A configurable variant of the enhance-candidate dialog. Before Setup, a caller supplies the
 * candidates, the visible description line count, an affinity count and a price through
 * SetCandidate, SetDescriptionCount, SetAffinity and SetCurrency. RefreshCandidates then builds
 * every card with that price and description count, and locks cards whose index is at or above a
 * nonzero affinity. Left and right move the highlight. Decide buys the highlighted card; on
 * success it sets _isDecided, which stops LateUpdate input, and calls Close(1f). The card list is
 * rebuilt from child components in AutoGetComponents.
 */
namespace ObmeRix.UI
{
    using System.Collections.Generic;
    using ObmeRix.Data;
    using UnityEngine;

    public class DialogStartWeaponEnhance : XDialog
    {
        public const string kWeaponEnhanceIconTextureNameFormat = "weapon_lsymbol_{0}";

        public override DialogNames DialogName
        {
            get { return DialogNames.StartWeaponEnhance; }
        }

        public WeaponNames WeaponName;
        public EnhanceNames[] Candidates;
        public List<UCWeaponEnhanceCandidateCard> WeaponEnhanceCandidates = new List<UCWeaponEnhanceCandidateCard>();

        public UCCurrency MyCurrency;

        private int m_candidateMaxCount = 0;
        /// <summary>
        /// Defaults to 0, which hides every description line unless SetDescriptionCount is called
        /// first.
        /// </summary>
        private int m_descriptionShowCount = 0;
        /// <summary>
        /// Number of leading cards left unlocked; 0 disables locking entirely.
        /// </summary>
        private int m_affinity = 0;
        /// <summary>
        /// The custom price is always passed to the cards, so without SetCurrency they receive None
        /// and 0.
        /// </summary>
        private CurrencyNames m_customCurrency = CurrencyNames.None;
        private int m_customPrice = 0;

        private WeaponData m_weaponData;

        public override void AutoSetting()
        {
            LoadWeaponData();
            RefreshCandidates();
            RefreshMyCurrency();
            OnMove();
        }

        public override void AutoGetComponents()
        {
            MyCurrency = GetComponentInChildren<UCCurrency>();

            // UCProperty[] 자식에 들어 있는 오브젝트를 가져온다
            WeaponEnhanceCandidates.Clear();
            // Replaces the list contents with every candidate card found under this dialog, in
            // hierarchy order.
            var weaponEnhanceCandidates = GetComponentsInChildren<UCWeaponEnhanceCandidateCard>();
            WeaponEnhanceCandidates.AddRange(weaponEnhanceCandidates);
        }

        protected void LateUpdate()
        {
            if (_isDecided == false)
            {
                UpdateInput();
            }
        }

        public override void Open()
        {
            base.Open();
            _isDecided = false;
            _selectedIndex = 0;
        }

        public override void Close()
        {
            GlobalEvent.Send(GlobalEventType.UI_DIALOG_SELECT_WEAPON_ENHANCE_CLOSED);

            base.Close();
        }

        public override void Setup(object[] param)
        {
            WeaponName = GameApp.data.weapon.CurrentWeaponName;
            LoadWeaponData();
            RefreshCandidates();
            RefreshMyCurrency();
            OnMove();
        }

        public void SetCandidate(EnhanceNames[] deckCandidates)
        {
            Candidates = deckCandidates;
        }

        public void SetDescriptionCount(int descriptionShowCount)
        {
            m_descriptionShowCount = descriptionShowCount;
        }

        public void SetAffinity(int affinity)
        {
            m_affinity = affinity;
        }

        public void SetCurrency(CurrencyNames currencyName, int price)
        {
            m_customCurrency = currencyName;
            m_customPrice = price;
        }

        public void RefreshMyCurrency()
        {
            if (MyCurrency != null)
            {
                MyCurrency.RefreshCurrencyIcon();
                MyCurrency.RefreshText();
            }
        }

        #region Functions
        private void LoadWeaponData()
        {
            m_weaponData = JsonDataManager.FindWeaponDataClone(WeaponName);
        }

        private void RefreshCandidates()
        {
            m_candidateMaxCount = 0;
            for (int i = 0; i < WeaponEnhanceCandidates.Count; i++)
            {
                if (WeaponEnhanceCandidates[i] == null)
                {
                    continue;
                }

                if (Candidates.Length <= i)
                {
                    WeaponEnhanceCandidates[i].SetActive(false);
                    continue;
                }

                WeaponEnhanceCandidates[i].SetActive(true);

                WeaponEnhanceCandidates[i].LoadFirstEnhanceData(Candidates[i]);
                WeaponEnhanceCandidates[i].SetDescShowCount(m_descriptionShowCount);
                // This overload also marks the card as custom-priced, so the card's own
                // parameterless SetCurrencyPrice after a purchase keeps this price.
                WeaponEnhanceCandidates[i].SetCurrencyPrice(m_customCurrency, m_customPrice);
                WeaponEnhanceCandidates[i].Initialize();

                if (CheckLockCandidate(i))
                {
                    WeaponEnhanceCandidates[i].Lock();
                }
                else
                {
                    WeaponEnhanceCandidates[i].Unlock();
                }

                m_candidateMaxCount++;
            }
        }

        private bool CheckLockCandidate(int cardIndex)
        {
            // Example: with affinity 2, cards 0 and 1 are unlocked and card 2 onward is locked.
            // With affinity 0, every card is unlocked.
            if (m_affinity == 0)
            {
                return false;
            }

            return cardIndex >= m_affinity;
        }

        protected override void MoveLeft()
        {
            int temp = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != temp)
            {
                _selectedIndex = temp;
                _isMove = true;
            }
        }

        protected override void MoveRight()
        {
            // The right-hand bound is the number of cards activated by RefreshCandidates.
            int temp = Mathf.Min(m_candidateMaxCount - 1, _selectedIndex + 1);
            if (_selectedIndex != temp)
            {
                _selectedIndex = temp;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            // The list is indexed directly, so _selectedIndex must be within
            // WeaponEnhanceCandidates.
            UCWeaponEnhanceCandidateCard currentCard = WeaponEnhanceCandidates[_selectedIndex];
            // This checks the card's TID-based IsLocked, not the affinity lock from Lock().
            // Affinity-locked cards can still be highlighted, but their TryDecision refuses.
            if (currentCard.IsLocked)
            {
                return;
            }
            for (int i = 0; i < WeaponEnhanceCandidates.Count; i++)
            {
                UCWeaponEnhanceCandidateCard card = WeaponEnhanceCandidates[i];
                if (card.ActiveSelf == false)
                {
                    continue;
                }

                if (_selectedIndex == i)
                {
                    card.Select();
                }
                else
                {
                    card.Deselect();
                }
            }
        }

        protected override void Decide()
        {
            for (int i = 0; i < WeaponEnhanceCandidates.Count; i++)
            {
                if (i == _selectedIndex)
                {
                    if (WeaponEnhanceCandidates[i].TryDecision())
                    {
                        WeaponEnhanceCandidates[i].Decision();
                        OnSuccess();
                        // Stops LateUpdate from reading input from this point on, while the
                        // Close(1f) call finishes the dialog.
                        _isDecided = true;
                        Close(1f);
                    }
                    else
                    {
                        OnFailure();
                    }

                    return;
                }
            }
        }
        #endregion Functions
    }
}
