/*
 * Shows the player's information screen: portrait, stat texts, HP and MP bars, and two scroll
 * views, one for core items and one for gear items. The dialog moves a highlight between two
 * sections, index 0 for core items and 1 for gear items. Deciding on a section passes input to
 * that scroll view, blocks the dialog and clears the highlights. LateUpdate sends each frame's
 * input to only one receiver, checking the dialog first, then the core view, then the gear view.
 * Open starts both scroll views blocked, so neither reads input until Decide unblocks one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class DialogInformation : XDialog
    {
        public override DialogNames DialogName { get { return DialogNames.Information; } }

        public Transform Rect;
        public UCPortrait Portrait;
        /// <summary>
        /// One highlight image per section; entry i is shown only while _selectedIndex equals i,
        /// and MoveUp and MoveDown keep that index between 0 and 1.
        /// </summary>
        public Image[] SelectedImages;
        public UCStatText[] StatTexts;
        public UCCoreItemScrollView CoreItemScrollView;
        public UCGearItemScrollView GearItemScrollView;

        public UIProgressBar HPProgressBar;
        public UIProgressBar MPProgressBar;

        //======================================================================
        public override void AutoGetComponents()
        {
            // SelectedImages and the two progress bars are not gathered here, so they must be
            // assigned by hand.
            Rect = transform.Find("Rect");
            Portrait = GetComponentInChildren<UCPortrait>();
            StatTexts = GetComponentsInChildren<UCStatText>();
            CoreItemScrollView = GetComponentInChildren<UCCoreItemScrollView>();
            GearItemScrollView = GetComponentInChildren<UCGearItemScrollView>();
        }

        public override void Open()
        {
            base.Open();
            Portrait.Setup();

            // Both views stay blocked at first, so LateUpdate skips them until Decide opens one.
            CoreItemScrollView.SetInputBlock(true);

            GearItemScrollView.SetInputBlock(true);

            CoreItemScrollView.Activate();
            GearItemScrollView.Activate();
            UpdateStats();
            UpdateSelected();
            UpdateProgressBars();
        }

        protected void LateUpdate()
        {
            // Each branch returns, so at most one receiver handles input per frame, and an
            // unblocked dialog shadows both scroll views.
            if (InputBlock == false)
            {
                UpdateInput();
                return;
            }

            if (CoreItemScrollView.InputBlock == false)
            {
                CoreItemScrollView.UpdateInput();
                return;
            }

            if (GearItemScrollView.InputBlock == false)
            {
                GearItemScrollView.UpdateInput();
                return;
            }
        }

        public override void SetInputBlock(bool value)
        {
            base.SetInputBlock(value);

            // Returning input to the dialog redraws the highlight that Decide cleared; blocking it
            // leaves the images as they are.
            if (value == false)
            {
                UpdateSelected();
            }
        }

        protected override void MoveUp()
        {
            // Clamps instead of wrapping: at index 0 the index stays 0 and _isMove is not set, so
            // no move is reported.
            int index = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void MoveDown()
        {
            // Clamps at 1: from index 1 a move down changes nothing.
            int index = Mathf.Min(1, _selectedIndex + 1);
            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            UpdateSelected();
        }

        protected void SelectFirstItem()
        {
            UpdateSelected();
        }

        protected void UpdateProgressBars()
        {
            // With no player character the bars keep whatever they showed before.
            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            Vital vital = CharacterManager.playerCharacter.MyVital;
            if (HPProgressBar != null)
            {
                HPProgressBar.SetFillAmount(vital.HealthRate);
                HPProgressBar.SetValueText(vital.CurrentHealth, vital.MaxHealth);
            }
            if (MPProgressBar != null)
            {
                MPProgressBar.SetFillAmount(vital.ManaRate);
                MPProgressBar.SetValueText(vital.CurrentMana, vital.MaxMana);
            }
        }

        protected void UpdateStats()
        {
            for (int i = 0; i < StatTexts.Length; i++)
            {
                StatTexts[i].Refresh();
            }
        }

        protected void UpdateSelected()
        {
            // Null entries are skipped, so gaps in the array are allowed.
            for (int i = 0; i < SelectedImages.Length; i++)
            {
                if (SelectedImages[i] != null)
                {
                    SelectedImages[i].enabled = (i == _selectedIndex);
                }
            }
        }

        protected override void Decide()
        {
            base.Decide();
            if (_selectedIndex == 0)
            {
                // An empty core list returns early, so the dialog keeps its input and its
                // highlight.
                if (CoreItemScrollView.MyCoreItems.Count == 0)
                {
                    return;
                }

                // The chosen view is unblocked and its first item selected before the other view
                // is blocked.
                CoreItemScrollView.SetInputBlock(false);
                CoreItemScrollView.SelectFirstItem();
                GearItemScrollView.SetInputBlock(true);
            }
            else if (_selectedIndex == 1)
            {
                if (GearItemScrollView.MyGearItems.Count == 0)
                {
                    return;
                }

                GearItemScrollView.SetInputBlock(false);
                GearItemScrollView.SelectFirstItem();
                CoreItemScrollView.SetInputBlock(true);
            }
            else
            {
                return;
            }

            // Reached only for index 0 or 1 with a non-empty list.
            _decidedIndex = _selectedIndex;
            if (InputBlock == false)
            {
                // InputBlock is false here, so this passes true and blocks the dialog; with true,
                // the override does not redraw the highlight.
                SetInputBlock(!InputBlock);
            }

            // Every highlight is hidden while a scroll view has focus. They come back through
            // SetInputBlock(false).
            for (int i = 0; i < SelectedImages.Length; i++)
            {
                SelectedImages[i].enabled = false;
            }
        }
    }
}
