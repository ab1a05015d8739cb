/*
 * Lets the player equip or upgrade one of the current weapon's passives using a two-axis
 * selection. Up and down move _selectedIndex over rows 0 to 2, and left and right move
 * _selectedType between 0 (equip) and 1 (upgrade). Setup loads the weapon data, derives the
 * starting row from the equipped passive TID, refreshes each card and then runs
 * ExecuteDecisionEquip, so the equipped passive is re-equipped and highlighted on open. Decide
 * dispatches to equip or upgrade; each one ends in OnMove, which redraws highlights and card
 * contents. Input is polled every LateUpdate, with no decided flag.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogSelectWeaponPassive : XDialog
    {
        public override DialogNames DialogName
        {
            get { return DialogNames.SelectWeaponPassive; }
        }

        public WeaponNames WeaponName;
        /// <summary>
        /// Cloned weapon data. Its WeaponPassives array pairs index-for-index with
        /// WeaponPassiveCandidates.
        /// </summary>
        private WeaponData m_weaponData;

        public UCWeaponPassiveCandidateCard[] WeaponPassiveCandidates;
        public UCCurrency Currency;

        /// <summary>
        /// Action column: 0 selects the passive itself (equip), and 1 selects its upgrade button.
        /// </summary>
        private int _selectedType;

        public override void AutoSetting()
        {
            // The param argument is unused by Setup, so null is passed.
            Setup(null);
        }

        public override void AutoGetComponents()
        {
            Currency = GetComponentInChildren<UCCurrency>();
            WeaponPassiveCandidates = GetComponentsInChildren<UCWeaponPassiveCandidateCard>();
        }

        protected void LateUpdate()
        {
            UpdateInput();
        }

        public override void Close()
        {
            GlobalEvent.Send(GlobalEventType.UI_DIALOG_SELECT_WEAPON_ENHANCE_CLOSED);
            base.Close();
        }

        public override void Setup(object[] param)
        {
            WeaponName = GameApp.data.weapon.CurrentWeaponName;
            m_weaponData = JsonDataManager.FindWeaponDataClone(WeaponName);
            // The starting row is the last digit of the equipped passive TID minus one. A TID
            // ending in 3 gives row 2, ending in 1 gives row 0, and ending in 0 stays at row 0.
            _selectedIndex = GameApp.data.weapon.CurrentWeaponPassiveTID % 10;
            if (_selectedIndex > 0)
            {
                _selectedIndex -= 1;
            }
            _selectedType = 0;

            if (WeaponPassiveCandidates != null && m_weaponData != null)
            {
                for (int index = 0; index < WeaponPassiveCandidates.Length; index++)
                {
                    // Cards beyond the weapon's passive count are not refreshed and keep whatever
                    // they last showed.
                    if (m_weaponData.WeaponPassives.Length <= index)
                    {
                        continue;
                    }
                    if (WeaponPassiveCandidates[index] != null)
                    {
                        WeaponPassiveCandidates[index].Refresh(WeaponName, m_weaponData.WeaponPassives[index]);
                    }
                }
            }

            if (Currency != null)
            {
                Currency.RefreshText();
            }

            ExecuteDecisionEquip();
        }

        protected override void MoveUp()
        {
            int temp = Mathf.Max(0, _selectedIndex - 1);
            if (_selectedIndex != temp)
            {
                _selectedIndex = temp;
                _isMove = true;
            }
        }

        protected override void MoveDown()
        {
            // Rows are capped at index 2 (three rows), independent of how many cards exist.
            int temp = Mathf.Min(2, _selectedIndex + 1);
            if (_selectedIndex != temp)
            {
                _selectedIndex = temp;
                _isMove = true;
            }
        }

        protected override void MoveLeft()
        {
            int temp = Mathf.Max(0, _selectedType - 1);
            if (_selectedType != temp)
            {
                _selectedType = temp;
                _isMove = true;
            }
        }

        protected override void MoveRight()
        {
            // Only two columns exist, so the type is capped at 1.
            int temp = Mathf.Min(1, _selectedType + 1);
            if (_selectedType != temp)
            {
                _selectedType = temp;
                _isMove = true;
            }
        }

        protected override void Decide()
        {
            // Any other _selectedType value does nothing.
            if (_selectedType == 0)
            {
                ExecuteDecisionEquip();
            }
            else if (_selectedType == 1)
            {
                ExecuteDecisionUpgrade();
            }
        }

        protected void ExecuteDecisionEquip()
        {
            // Only the highlighted card tries to equip. On failure, OnFailure runs and the method
            // returns before anything is unequipped, so the other cards keep their state.
            for (int i = 0; i < WeaponPassiveCandidates.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    if (WeaponPassiveCandidates[i].DecisionEquip() == false)
                    {
                        OnFailure();
                        return;
                    }
                    else
                    {
                        OnSeclet();
                    }
                    break;
                }
            }
            // Unequips every other card, so at most the highlighted passive remains equipped.
            for (int i = 0; i < WeaponPassiveCandidates.Length; i++)
            {
                if (i != _selectedIndex)
                {
                    WeaponPassiveCandidates[i].DecisionUnequip();
                }
            }
            OnMove();
        }

        protected void ExecuteDecisionUpgrade()
        {
            // After a successful upgrade, OnSuccess (which may re-equip) runs before OnMove, so
            // the redraw shows the final state.
            for (int i = 0; i < WeaponPassiveCandidates.Length; i++)
            {
                if (i == _selectedIndex)
                {
                    if (WeaponPassiveCandidates[i].DecisionUpgrade())
                    {
                        OnSuccess();
                        OnMove();
                    }
                    else
                    {
                        OnFailure();
                    }
                    return;
                }
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            // In the equip column every button highlight is off and the passive highlight follows
            // the row. In the upgrade column the reverse applies. Every card with matching data is
            // also refreshed, so level changes appear.
            for (int i = 0; i < WeaponPassiveCandidates.Length; i++)
            {
                if (_selectedType == 0)
                {
                    WeaponPassiveCandidates[i].DeselectButton();
                    if (_selectedIndex == i)
                    {
                        WeaponPassiveCandidates[i].SelectPassive();
                    }
                    else
                    {
                        WeaponPassiveCandidates[i].DeselectPassive();
                    }
                }
                else
                {
                    WeaponPassiveCandidates[i].DeselectPassive();
                    if (_selectedIndex == i)
                    {
                        WeaponPassiveCandidates[i].SelectButton();
                    }
                    else
                    {
                        WeaponPassiveCandidates[i].DeselectButton();
                    }
                }

                if (m_weaponData != null && i < m_weaponData.WeaponPassives.Length)
                {
                    WeaponPassiveCandidates[i].Refresh(WeaponName, m_weaponData.WeaponPassives[i]);
                }
            }
        }

        protected override void OnSuccess()
        {
            base.OnSuccess();
            // When the game data reports exactly one passive, a successful upgrade also equips the
            // highlighted passive. ExecuteDecisionEquip calls OnSeclet rather than OnSuccess, so
            // this does not recurse.
            if (GameApp.data.weapon.CurrentWeaponPassiveCount == 1)
            {
                ExecuteDecisionEquip();
            }
        }
    }
}
