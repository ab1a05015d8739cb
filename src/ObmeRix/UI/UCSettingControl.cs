/*
 * Settings panel: a list of sound and option rows plus a reset row, moved through with a wrapping
 * cursor. Initialize gives each active item its array position as Index, sets MaxIndex to the last
 * position and moves the reset row there. OnMove highlights the item whose Index equals
 * _selectedIndex, and Decide forwards to that item. Left and right adjust the sound row at the
 * cursor.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCSettingControl : XInputUIModule
    {
        public GameObject Rect;
        public XDialog DialogParent;
        public UCSettingControlItem[] Items;

        public UCSettingOption[] SettingOptions;
        public UCSettingSound[] SettingSounds;
        public UCSettingInitializer SettingInitializer;

        public override void AutoGetComponents()
        {
            Items = GetComponentsInChildren<UCSettingControlItem>();

            SettingOptions = GetComponentsInChildren<UCSettingOption>();
            SettingSounds = GetComponentsInChildren<UCSettingSound>();
            SettingInitializer = GetComponentInChildren<UCSettingInitializer>();

            Rect = transform.Find("Rect").gameObject;
            DialogParent = this.FindFirstParentCompnent<XDialog>();
        }

        public override void AutoSetting()
        {
            Initialize();
        }

        public override void Activate()
        {
            if (Rect != null)
            {
                Rect.SetActive(true);
            }
            base.Activate();
            Initialize();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            if (Rect != null)
            {
                Rect.SetActive(false);
            }
            // Blocks this module's own input after hiding it.
            SetInputBlock(true);
        }

        public void DeactivateDialog()
        {
            if (DialogParent != null)
            {
                DialogParent.SetInputBlock(false);
                DialogParent.CancelToggleGroup();
            }
        }

        public void Initialize()
        {
            // MaxIndex counts every collected item, active or not; for example, 5 items give
            // indices 0 to 4.
            MaxIndex = Items.Length - 1;
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf)
                {
                    Items[i].Index = i;
                    Items[i].Refresh();
                }
            }

            if (SettingInitializer != null)
            {
                // The reset row takes the last index even if the loop above gave that index to
                // another item.
                SettingInitializer.Index = MaxIndex;
            }

            // Keeps the cursor in range when the item count shrank.
            _selectedIndex = Mathf.Min(_selectedIndex, MaxIndex);
            OnMove();
        }

        /// <summary>
        /// Same as Initialize, except each active item first resets its values and then redraws.
        /// </summary>
        public void ResetItems()
        {
            MaxIndex = Items.Length - 1;
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf)
                {
                    Items[i].Index = i;
                    Items[i].ResetValues();
                    Items[i].Refresh();
                }
            }

            if (SettingInitializer != null)
            {
                SettingInitializer.Index = MaxIndex;
            }

            _selectedIndex = Mathf.Min(_selectedIndex, MaxIndex);
            OnMove();
        }

        /// <summary>
        /// Only re-collects the items; Initialize must run afterwards to reassign Index and
        /// MaxIndex.
        /// </summary>
        public void RefreshItems()
        {
            Items = GetComponentsInChildren<UCSettingControlItem>();
        }

        /// <summary>
        /// SettingSounds is indexed by the cursor, so sound rows must be the first rows of the
        /// list, in the same order. For example, with 3 sounds, cursor 1 lowers SettingSounds[1]
        /// and cursor 3 does nothing.
        /// </summary>
        protected override void MoveLeft()
        {
            base.MoveLeft();
            if (SettingSounds.Length > _selectedIndex)
            {
                SettingSounds[_selectedIndex].SoundDown();
            }
            _isMove = true;
        }

        protected override void MoveRight()
        {
            base.MoveRight();
            if (SettingSounds.Length > _selectedIndex)
            {
                SettingSounds[_selectedIndex].SoundUp();
            }
            _isMove = true;
        }

        /// <summary>
        /// Wraps: up from 0 goes to MaxIndex, and down from MaxIndex goes to 0.
        /// </summary>
        protected override void MoveUp()
        {
            if (_selectedIndex > 0)
            {
                _selectedIndex--;
            }
            else
            {
                _selectedIndex = MaxIndex;
            }
            _isMove = true;
        }

        protected override void MoveDown()
        {
            if (_selectedIndex < MaxIndex)
            {
                _selectedIndex++;
            }
            else
            {
                _selectedIndex = 0;
            }
            _isMove = true;
        }

        /// <summary>
        /// Skips inactive items, which keep their last highlight.
        /// </summary>
        protected override void OnMove()
        {
            base.OnMove();

            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf)
                {
                    if (Items[i].Index == _selectedIndex)
                    {
                        Items[i].Select();
                    }
                    else
                    {
                        Items[i].Deselect();
                    }
                }
            }
        }

        /// <summary>
        /// OnSeclet runs for the matched item whatever its Decide returns.
        /// </summary>
        protected override void Decide()
        {
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].ActiveSelf && Items[i].Index == _selectedIndex)
                {
                    Items[i].Decide();
                    OnSeclet();
                }
            }
        }

        /// <summary>
        /// Closes the panel and hands input back to the parent dialog.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Deactivate();
            DeactivateDialog();
        }

        /// <summary>
        /// For the option at the cursor, redraws it and then cancels it.
        /// </summary>
        protected void ChangeSetting()
        {
            for (int i = 0; i < SettingOptions.Length; i++)
            {
                if (SettingOptions[i].ActiveSelf && SettingOptions[i].Index == _selectedIndex)
                {
                    SettingOptions[i].Refresh();
                    SettingOptions[i].Cancel();
                }
            }
        }
    }
}
