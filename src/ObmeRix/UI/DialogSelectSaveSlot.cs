/*
 * Shows one card per save slot, highlights the selected card, and closes two seconds after a
 * choice. Setup gives each card its array index as the slot number and then applies the first
 * highlight. Left and right clamp the selection, and OnMove redraws every card's highlight. Input
 * stops once a choice is made.
 */
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogSelectSaveSlot : XDialog
    {
        public RectTransform Rect;
        public UCSelectSaveSlotCard[] Cards;

        public override DialogNames DialogName => DialogNames.SelectSaveSlot;

        public override void Setup(object[] param)
        {
            base.Setup(param);

            if (Cards != null)
            {
                for (int i = 0; i < Cards.Length; i++)
                {
                    // The array position doubles as the save slot index that the card loads.
                    Cards[i].Setup(i);
                }
            }

            OnMove();
        }

        private void LateUpdate()
        {
            // After Decide, _isDecided stops further input while the close delay runs.
            if (!_isDecided)
            {
                UpdateInput();
            }
        }

        protected override void MoveLeft()
        {
            int index = Mathf.Max(0, _selectedIndex - 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void MoveRight()
        {
            int index = Mathf.Min(MaxIndex, _selectedIndex + 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            if (Cards != null)
            {
                for (int i = 0; i < Cards.Length; i++)
                {
                    // Exactly one card, the one at _selectedIndex, is selected; every other card
                    // is deselected.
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

        protected override void Decide()
        {
            base.Decide();

            // The length check keeps an index past the last card from throwing; the dialog still
            // closes.
            if (Cards != null && Cards.Length > _selectedIndex)
            {
                Cards[_selectedIndex].Decide();
            }

            Close(2f);
        }
    }
}
