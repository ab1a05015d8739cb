/*
 * Shows a row of candidate core cards for one core type and lets the player move a highlight left
 * and right and then commit the highlighted card. Setup reads the type, the candidate names, a
 * close-on-decide flag and a free-price flag from its parameter array, then rebuilds the cards and
 * the currency display. AutoSetting picks three candidates itself when none are set. LateUpdate
 * polls input only while no decision is pending. Deciding first asks the selected card whether it
 * can be decided, then either keeps the dialog open for another choice or closes it half a second
 * later.
 */
namespace ObmeRix.UI
{
    using UnityEngine;
    using UnityEngine.Events;

    using Data;

    public class DialogEnhanceCore : XDialog
    {
        public UCBaseText TitleDescText;
        public UCCurrency MyCurrency;

        public CoreTypes CoreType;
        public CoreNames[] CoreNames;

        public UCEnhanceCoreCandidateCard[] Cards;

        /// <summary>
        /// Passed to every card's Setup; when true, the title description text is hidden.
        /// </summary>
        private bool isFreePrice;

        public override DialogNames DialogName => DialogNames.EnhanceCore;

        public override void AutoGetComponents()
        {
            Cards = GetComponentsInChildren<UCEnhanceCoreCandidateCard>();
        }

        public override void AutoSetting()
        {
            // CAUTION: 꼭 베이스의 것을 실행해 주시고...
            base.LoadData();

            if (CoreNames == null || CoreNames.Length == 0)
            {
                // Candidates are picked only when none were assigned, so names set through Setup
                // or in the inspector are kept; three are requested.
                CoreNames = CoreEx.PickEnhanceWeaponCoreCandidateNames(CoreType, 3);
            }

            RefreshCards();

            OnMove();
        }

        protected void LateUpdate()
        {
            if (!_isDecided)
            {
                UpdateInput();
            }
        }

        public override void Setup(params object[] param)
        {
            // The parameter order is fixed: 0 core type, 1 core name array, 2 close flag, 3
            // free-price flag; a shorter array or a different element type throws.
            CoreType = (CoreTypes)param.GetValue(0);
            CoreNames = (CoreNames[])param.GetValue(1);
            IsBlockInputClose = (bool)param.GetValue(2);
            isFreePrice = (bool)param.GetValue(3);

            // MaxIndex is the right bound used by MoveRight; with three names it is 2.
            MaxIndex = CoreNames.Length - 1;
            _selectedIndex = 0;
            _isDecided = false;

            if (TitleDescText != null)
            {
                TitleDescText.SetActive(!isFreePrice);
            }

            RefreshCards();
            RefreshCurrency();

            OnMove();
        }

        private void RefreshCards()
        {
            if (Cards == null || Cards.Length == 0)
            {
                return;
            }

            for (int i = 0; i < Cards.Length; i++)
            {
                if (Cards[i] == null)
                {
                    continue;
                }

                // Cards beyond the number of names are hidden rather than left showing old data.
                if (CoreNames.Length <= i)
                {
                    Cards[i].SetActive(false);
                    continue;
                }

                Cards[i].SetActive(true);

                CoreData coreData = JsonDataManager.FindCoreDataClone(CoreNames[i]);

                // Each card gets its own core first and then its linked cores; for example, core A
                // with linked cores [B, C] gives [A, B, C].
                CoreNames[] linkeds = new CoreNames[coreData.LinkedCores.Length + 1];
                linkeds[0] = CoreNames[i];
                for (int j = 1; j <= coreData.LinkedCores.Length; j++)
                {
                    // A default entry ends the copy early, and the slots after it keep the default
                    // value, so linked [B, default] gives [A, B, default] and the array length is
                    // always LinkedCores.Length + 1.
                    if (coreData.LinkedCores[j - 1] == default(CoreNames))
                    {
                        break;
                    }
                    linkeds[j] = coreData.LinkedCores[j - 1];
                }
                Cards[i].Setup(linkeds, isFreePrice);
            }
        }

        private void RefreshCurrency()
        {
            if (MyCurrency != null)
            {
                MyCurrency.RefreshText();
            }
        }

        protected override void MoveLeft()
        {
            // The index is clamped at 0, and _isMove is set only when the index really changes, so
            // pressing at an edge does not count as a move.
            int nextIndex = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != nextIndex)
            {
                _selectedIndex = nextIndex;
                _isMove = true;
            }
        }

        protected override void MoveRight()
        {
            // The index is clamped at MaxIndex, so with three cards pressing right on index 2 does
            // nothing.
            int nextIndex = Mathf.Min(MaxIndex, _selectedIndex + 1);
            if (_selectedIndex != nextIndex)
            {
                _selectedIndex = nextIndex;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            // Only the card at _selectedIndex is highlighted and every other card is deselected
            // before the base class handles the move.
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

            base.OnMove();
        }

        /// <summary>
        /// IsBlockInputClose chooses whether a successful decision also closes the dialog.
        /// </summary>
        protected override void Decide()
        {
            if (IsBlockInputClose)
            {
                DecideWithClose();
            }
            else
            {
                DecideWithoutClose();
            }
        }

        private void DecideWithoutClose()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    // TryDecision gates the choice; on failure OnFailure runs, and the selection
                    // and flags stay as they were.
                    bool isValid = Cards[i].TryDecision();
                    if (isValid)
                    {
                        Cards[i].Decision();
                        OnSuccess();
                        _isDecided = true;
                        break;
                    }
                    else
                    {
                        OnFailure();
                        break;
                    }
                }
            }
            // After a success the other cards refresh their display. _isDecided is then reset, so
            // LateUpdate keeps reading input and the player can decide again.
            if (_isDecided)
            {
                for (int i = 0; i < Cards.Length; i++)
                {
                    if (i != _selectedIndex)
                    {
                        Cards[i].Refresh(); // UI 새로고침
                    }
                }
                _isDecided = false;
            }
        }

        private void DecideWithClose()
        {
            for (int i = 0; i < Cards.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    bool isValid = Cards[i].TryDecision();
                    if (isValid)
                    {
                        Cards[i].Decision();
                        OnSuccess();
                        _isDecided = true;
                        // The dialog closes after 0.5 seconds; _isDecided stays true until then,
                        // so LateUpdate stops reading input and no second decision can start.
                        CoroutineNextRealTimer(0.5f, Close);
                        break;
                    }
                    else
                    {
                        OnFailure();
                        break;
                    }
                }
            }
            if (_isDecided)
            {
                for (int i = 0; i < Cards.Length; i++)
                {
                    if (i != _selectedIndex)
                    {
                        Cards[i].Refresh(); // UI 새로고침
                    }
                }
            }
        }
    }
}
