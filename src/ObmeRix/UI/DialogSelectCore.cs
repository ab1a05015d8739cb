/*
 * Offers up to three core candidate ids of one core type, under a header that shows the type's
 * icon and texts. The player moves a highlight, and deciding commits the highlighted candidate and
 * closes the dialog. A limited number of rerolls can replace the candidates. The remaining reroll
 * count is stored in GamePrefs under "RerollCoreCandidates": it is seeded from a player stat the
 * first time and lowered on each reroll, so it carries over between openings. Setup reads the
 * type, the candidate ids and a double-level-up flag, restores the reroll count and refreshes the
 * UI.
 */
namespace ObmeRix.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    using Data;

    public class DialogSelectCore : XDialog
    {
        public CoreTypes CoreType;

        public Image CoreTypeIconImage;
        public UCCoreText CoreTypeText;
        public UCCoreText CoreTypeDescText;
        public UCCoreCandidateCard[] CoreCandidates;

        public UCBaseText RestockText;

        public GridLayoutGroup LayoutGroup;

        public Deck<int> DeckCandidates = new Deck<int>();

        /// <summary>
        /// RefreshCoreTypeUI fills the placeholder with the core type name in lower case.
        /// </summary>
        public const string kCoreTypeIconTextureNameFormat = "buff_lsymbol_{0}";

        private int _rerollCount;
        private int[] _pickedCores;
        private bool _isDoubleLevelUp;
        private bool _isFreePrice;
        public override DialogNames DialogName => DialogNames.SelectCore;

        public override void AutoGetComponents()
        {
            CoreCandidates = GetComponentsInChildren<UCCoreCandidateCard>();
            LayoutGroup = GetComponentInChildren<GridLayoutGroup>();
        }

        public override void AutoSetting()
        {
            // Unlike Setup, this path picks its own three candidates, does not touch the reroll
            // count, and highlights through Select instead of OnMove.
            _pickedCores = CoreEx.PickCoreCandidateTIDs(CoreType, 3);
            _selectedIndex = 0;
            _isDecided = false;
            _isDoubleLevelUp = false;

            RefreshCoreTypeUI();
            RefreshCandidates();

            Select();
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
            CoreType = (CoreTypes)param.GetValue(0);
            // The parameter order is fixed: 0 core type, 1 int array of candidate ids, 2
            // double-level-up flag.
            _pickedCores = (int[])param.GetValue(1);
            _isDoubleLevelUp = (bool)param.GetValue(2);

            _selectedIndex = 0;
            _isDecided = false;

            // The reroll count is restored before the UI refresh, so the restock text shows the
            // stored value.
            ResetReroll();

            RefreshCoreTypeUI();
            RefreshCandidates();

            OnMove();
        }

        private void RefreshCandidates()
        {
            if (CoreCandidates == null || CoreCandidates.Length == 0)
            {
                return;
            }

            for (int i = 0; i < CoreCandidates.Length; i++)
            {
                if (CoreCandidates[i] == null) continue;

                if (_pickedCores.Length > i)
                {
                    CoreCandidates[i].SetActive(true);
                    CoreCandidates[i].Setup(_pickedCores[i], _isDoubleLevelUp, false);
                }
                else
                {
                    // Unused slots are given id 0 before they are hidden, so they do not keep a
                    // previous candidate.
                    CoreCandidates[i].Setup(0, _isDoubleLevelUp, false);
                    CoreCandidates[i].SetActive(false);
                }
            }
        }

        private void RefreshCoreTypeUI()
        {
            // If the path is empty or the sprite fails to load, the icon keeps its previous
            // sprite.
            string textureName = string.Format(kCoreTypeIconTextureNameFormat, CoreType.ToString().ToLower());
            string path = PathManager.FindImagePath(textureName);

            if (!string.IsNullOrEmpty(path))
            {
                Sprite sprite = ResourcesManager.LoadResources<Sprite>(path);
                if (sprite != null)
                {
                    CoreTypeIconImage.sprite = sprite;
                }
            }

            if (CoreTypeText != null)
            {
                CoreTypeText.CoreType = CoreType;
                CoreTypeText.Refresh();
            }

            if (CoreTypeDescText != null)
            {
                CoreTypeDescText.CoreType = CoreType;
                CoreTypeDescText.Refresh();
            }
        }

        protected override void MoveLeft()
        {
            int nextIndex = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != nextIndex)
            {
                _selectedIndex = nextIndex;
                _isMove = true;
            }
        }

        protected override void MoveRight()
        {
            // The right bound is the last picked id, not the number of cards.
            int nextIndex = Mathf.Min(_pickedCores.Length - 1, _selectedIndex + 1);
            if (_selectedIndex != nextIndex)
            {
                _selectedIndex = nextIndex;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            for (int i = 0; i < CoreCandidates.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    CoreCandidates[i].Select();
                }
                else
                {
                    CoreCandidates[i].Deselect();
                }
            }

            base.OnMove();
        }

        /// <summary>
        /// No validity check is made here: OnSuccess runs, the card's Decision follows, and the
        /// dialog closes after 0.5 seconds while _isDecided stops input.
        /// </summary>
        protected override void Decide()
        {
            for (int i = 0; i < CoreCandidates.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    OnSuccess();
                    CoreCandidates[i].Decision();
                    _isDecided = true;
                    CoroutineNextRealTimer(0.5f, Close);
                    break;
                }
            }
        }

        /// <summary>
        /// This only highlights the current index; it does not deselect other cards or call
        /// base.OnMove. It runs after AutoSetting and after Restock, and Restock does not reset the
        /// index.
        /// </summary>
        private void Select()
        {
            if (CoreCandidates.Length > _selectedIndex)
            {
                CoreCandidates[_selectedIndex].Select();
            }
        }

        private void ResetReroll()
        {
            // The stat sets the allowance only when no stored key exists; after that the stored
            // count wins. For example, a stat of 2 with no key stores 2, and one reroll later the
            // key holds 1.
            int addCount = StatEx.FindPlayerValueToInt(StatNames.RefreshCoreList);
            if (addCount > 0)
            {
                if (!GamePrefs.HasKey("RerollCoreCandidates"))
                {
                    _rerollCount = addCount;
                    RegisterRerollCount(addCount);
                }
                else
                {
                    _rerollCount = GamePrefs.GetInt("RerollCoreCandidates", 0);
                }

                RestockText.SetActive(_rerollCount <= 0 ? false : true);
                SetRestockText();
            }
            else
            {
                // With no allowance the restock text is hidden and the stored count is not read.
                RestockText.SetActive(false);
            }
        }

        protected override bool TryRestock()
        {
            // A reroll is allowed only while the remaining count is positive.
            if (_rerollCount <= 0)
            {
                return false;
            }

            return true;
        }

        protected override void Restock()
        {
            // A fresh set of three candidates replaces the current ones.
            _pickedCores = CoreEx.PickCoreCandidateTIDs(CoreType, 3);

            _rerollCount--;
            // The lowered count is saved at once, so it survives closing the dialog.
            RegisterRerollCount(_rerollCount);
            SetRestockText();

            RefreshCoreTypeUI();
            RefreshCandidates();

            Select();

            // The restock text is hidden once the last reroll is used.
            RestockText.SetActive(_rerollCount <= 0 ? false : true);
        }

        public void RegisterRerollCount(int count)
        {
            GamePrefs.SetInt("RerollCoreCandidates", count);
            GamePrefs.AddLocalKey("RerollCoreCandidates");
        }

        private void SetRestockText()
        {
            string textBody = JsonDataManager.FindStringClone(RestockText.StringKey);
            // The count is appended in parentheses after the localized text; with two rerolls
            // left, "(2)" is added.
            textBody = string.Format("{0}({1})", textBody, _rerollCount);
            RestockText.SetText(textBody);
        }

        private bool GetDoubleLevelUp()
        {
            // Returns true only when the DoubleCoreChance stat is nonzero and larger than a random
            // float from RandomEx.
            float value = StatEx.FindPlayerValue(StatNames.DoubleCoreChance);

            if (!value.IsZero() && value > RandomEx.GetFloatValue())
            {
                return true;
            }
            return false;
        }
    }
}
