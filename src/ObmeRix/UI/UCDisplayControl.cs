/*
 * Runs the display settings panel: a list of option rows followed by a resolution toggle group,
 * reached through one shared index. Indices from 0 to Items.Length-1 select rows, and higher
 * indices map to toggles shifted by Items.Length. Activate shows the panel, computes MaxIndex,
 * loads each row's state from the current options, marks the toggle matching the current screen
 * size and applies the highlight. Up and down wrap around at both ends. Cancel hides the panel and
 * hands input back to the parent dialog.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCDisplayControl : XInputUIModule
    {
        public GameObject Rect;

        public XDialog DialogParent;

        /// <summary>
        /// Entry i pairs with toggle i of ToggleGroup, both when the current size is marked and
        /// when a resolution is decided.
        /// </summary>
        public XResolution[] ResolutionOptions;
        public bool IsFullScreen;

        public UCDisplayControlItem[] Items;

        public UIToggleGroup ToggleGroup;

        //======================================================================
        public override void Activate()
        {
            base.Activate();

            ActivateRect();

            // MaxIndex must be set before any movement, because wrapping depends on it.
            SetMaxIndex();

            SetupItems();
            SetupToggles();
            // Reapplies the highlight for the current _selectedIndex without resetting it.
            OnMove();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            DeactivateRect();

            // Blocking input here makes the parent's LateUpdate skip this panel.
            SetInputBlock(true);
        }

        public override void Cancel()
        {
            base.Cancel();

            Deactivate();
            // The panel is hidden first, then the parent is unblocked and its toggle group
            // cancelled.
            DeactivateDialog();
        }

        public void DeactivateDialog()
        {
            if (DialogParent != null)
            {
                DialogParent.SetInputBlock(false);
                DialogParent.CancelToggleGroup();
            }
        }

        protected override void MoveUp()
        {
            // Wraps upward: with 3 rows and 4 toggles, MaxIndex is 6, and moving up from 0 goes to
            // 6.
            int targetIndex = _selectedIndex - 1;
            if (targetIndex < 0)
            {
                targetIndex = MaxIndex;
            }
            if (_selectedIndex != targetIndex)
            {
                _selectedIndex = targetIndex;
                _isMove = true;
            }
        }

        protected override void MoveDown()
        {
            // Moving down from MaxIndex wraps back to 0.
            int targetIndex = _selectedIndex + 1;
            if (targetIndex > MaxIndex)
            {
                targetIndex = 0;
            }
            if (_selectedIndex != targetIndex)
            {
                _selectedIndex = targetIndex;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            int itemCount = Items.Length;
            // An index inside the row range highlights that row only; a toggle index clears the
            // highlight on every row.
            if (itemCount > _selectedIndex)
            {
                for (int i = 0; i < itemCount; i++)
                {
                    if (i == _selectedIndex)
                    {
                        Items[i].Select();
                    }
                    else
                    {
                        Items[i].Deselect();
                    }
                }
            }
            else
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    Items[i].Deselect();
                }
            }

            // Shifts the index past the rows: with 3 rows, index 4 gives toggle 1, and while on
            // row 1 the value is -2.
            ToggleGroup.Move(_selectedIndex - itemCount);
        }

        protected override void Decide()
        {
            base.Decide();

            int itemCount = Items.Length;
            // The loop stops at the selected row; the bool returned by the row's Decide is not
            // used.
            if (itemCount > _selectedIndex)
            {
                for (int i = 0; i < itemCount; i++)
                {
                    if (i == _selectedIndex)
                    {
                        Items[i].Decide();
                        OnSeclet();
                        break;
                    }
                }
            }
            else
            {
                // For a toggle index, the toggle group decides on its own current toggle.
                ToggleGroup.Decide();
                OnSeclet();
            }
        }

        private void ActivateRect()
        {
            if (Rect != null)
            {
                Rect.SetActive(true);
            }
        }

        private void DeactivateRect()
        {
            if (Rect != null)
            {
                Rect.SetActive(false);
            }
        }

        private void SetMaxIndex()
        {
            // Starting at -1 makes MaxIndex the last valid index: 3 rows and 4 toggles give 6, and
            // an empty panel gives -1.
            int maxIndex = -1;
            if (Items != null)
            {
                maxIndex += Items.Length;
            }

            if (ToggleGroup != null)
            {
                maxIndex += ToggleGroup.GetToggleCount();
            }

            MaxIndex = maxIndex;
        }

        private void SetupItems()
        {
            if (Items != null)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    Items[i].Setup();
                }
            }
        }

        private void SetupToggles()
        {
            if (ToggleGroup != null && ResolutionOptions != null)
            {
                int screenWidth = GameOption.ScreenWidth;
                int screenHeight = GameOption.ScreenHeight;

                // Each entry matching the current screen size is decided in turn; if none match,
                // no toggle is decided.
                for (int i = 0; i < ResolutionOptions.Length; i++)
                {
                    if (ResolutionOptions[i].ScreenWidth == screenWidth &&
                        ResolutionOptions[i].ScreenHeight == screenHeight)
                    {
                        ToggleGroup.Decide(i);
                    }
                }
            }
        }

        //======================================================================
        public void DecideResolution(int toggleIndex)
        {
            // An index at or past the end of ResolutionOptions is ignored.
            if (ResolutionOptions.Length > toggleIndex)
            {
                int screenWidth = ResolutionOptions[toggleIndex].ScreenWidth;
                int screenHeight = ResolutionOptions[toggleIndex].ScreenHeight;
                GameOption.SetScreenSize(screenWidth, screenHeight);
                // The border update runs about 0.1 seconds after the size change.
                CoroutineNextRealTimer(0.1f, GameOption.UpdateBorderless);
            }
        }
    }

    //======================================================================
    [System.Serializable]
    public class XResolution
    {
        /// <summary>
        /// Serializable so the option list can be edited as an array on the component.
        /// </summary>
        public int ScreenWidth;
        public int ScreenHeight;
    }
}
