/*
 * Shows a row of enhance-candidate cards for the current weapon and lets the player move the
 * highlight left and right and buy the highlighted enhance. Setup and AutoSetting fill the cards
 * from Candidates, refresh the currency display and apply the first highlight through OnMove.
 * Candidates must be assigned with SetCandidate before either runs, because InitializeCandidates
 * reads its Length. Input is polled each LateUpdate while _isDecided is false. After a purchase
 * the dialog stays open, so the player can keep buying. _selectedIndex and _isMove are inherited
 * from XDialog.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogSelectWeaponEnhance : XDialog
    {
        // Trait
        public const int NUMBER_OF_DESCRIPTIONS_DISPLAYED = 5;

        // Field
        public WeaponNames WeaponName;
        /// <summary>
        /// Enhance names to show, matched to cards by index: card i shows Candidates[i], and cards
        /// past its length are hidden.
        /// </summary>
        public EnhanceNames[] Candidates;
        public System.Collections.Generic.List<UCWeaponEnhanceCandidateCard> WeaponEnhanceCandidates = new System.Collections.Generic.List<UCWeaponEnhanceCandidateCard>();

        public UCCurrency MyCurrency;

        /// <summary>
        /// Count of cards activated by the last InitializeCandidates; MoveRight uses it as the
        /// right-hand bound.
        /// </summary>
        private int _candidateMaxCount = 0;

        public override DialogNames DialogName
        {
            get { return DialogNames.SelectWeaponEnhance; }
        }

        public override void AutoGetComponents()
        {
            MyCurrency = GetComponentInChildren<UCCurrency>();
        }

        public override void AutoSetting()
        {
            InitializeCandidates();
            RefreshMyCurrency();
            OnMove();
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
            // Clears the decided flag and returns the highlight to the first card, so a reopened
            // dialog accepts input again and starts from the left.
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
            // The weapon comes from game data at setup time; the param array is not read.
            WeaponName = GameApp.data.weapon.CurrentWeaponName;
            InitializeCandidates();
            RefreshMyCurrency();
            OnMove();
        }

        public void SetCandidate(EnhanceNames[] deckCandidates)
        {
            Candidates = deckCandidates;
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

        private void InitializeCandidates()
        {
            _candidateMaxCount = 0;

            // Null slots are skipped and not counted. Example: 3 cards and 2 candidates activate
            // cards 0 and 1, hide card 2 and leave _candidateMaxCount at 2.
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
                // The enhance data must be loaded first, because the description count, price and
                // Initialize calls all read it.
                WeaponEnhanceCandidates[i].LoadFirstEnhanceData(Candidates[i]);
                WeaponEnhanceCandidates[i].SetDescShowCount(NUMBER_OF_DESCRIPTIONS_DISPLAYED);
                WeaponEnhanceCandidates[i].SetCurrencyPrice();
                WeaponEnhanceCandidates[i].Initialize();

                _candidateMaxCount++;
            }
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
            // Clamps to the last active card. With 2 candidates and index 1, Min(1, 2) gives 1, so
            // the index is unchanged and no move is flagged.
            int temp = Mathf.Min(_candidateMaxCount - 1, _selectedIndex + 1);
            if (_selectedIndex != temp)
            {
                _selectedIndex = temp;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            // Guards the list access below; when the index is out of range, it logs and leaves
            // every card's highlight as it was.
            if (WeaponEnhanceCandidates.Count <= _selectedIndex)
            {
                Log.Error("Failed to refresh candidates on move. index is more than candidates count. " +
                    "Candidates`Count:{0} <= Index:{1}", WeaponEnhanceCandidates.Count, _selectedIndex);
                return;
            }
            UCWeaponEnhanceCandidateCard currentCard = WeaponEnhanceCandidates[_selectedIndex];
            // IsLocked is true when the card has no current enhance TID. In that case no card is
            // reselected, so the previous highlight stays on screen.
            if (currentCard.IsLocked)
            {
                return;
            }
            for (int i = 0; i < WeaponEnhanceCandidates.Count; i++)
            {
                UCWeaponEnhanceCandidateCard card = WeaponEnhanceCandidates[i];
                // Hidden cards are neither selected nor deselected.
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
            // Only the highlighted card is acted on. TryDecision checks its lock and price;
            // Decision and OnSuccess run only when it returns true, and OnFailure runs otherwise.
            for (int i = 0; i < WeaponEnhanceCandidates.Count; i++)
            {
                if (i == _selectedIndex)
                {
                    if (WeaponEnhanceCandidates[i].TryDecision())
                    {
                        WeaponEnhanceCandidates[i].Decision();
                        OnSuccess();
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
