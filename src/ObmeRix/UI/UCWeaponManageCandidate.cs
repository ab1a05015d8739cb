/*
 * Shows one weapon candidate in a weapon management screen: its localized name, its passive text
 * and a row of buttons. The candidate's own animator plays Select, Deselect and Decide triggers.
 * Decide fires only once until the next Deselect. Setup starts with every button disabled, and
 * SelectButton later highlights one of them.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObmeRix.UI
{
    public class UCWeaponManageCandidate : XBehaviour
    {
        public WeaponNames WeaponName;

        public Animator Animator;

        public UILocalizedText WeaponNameLanguageText;

        public Text PowerText;

        public UCWeaponPassiveText PassiveText;

        public UCBaseButton[] Buttons;

        /// <summary>
        /// Guards Decide against firing its trigger twice. Deselect resets it.
        /// </summary>
        private bool isDecided;

        public void Setup(WeaponNames weaponName)
        {
            WeaponName = weaponName;
            // The localization key is built from the enum name, for example "Weapon_Name_"
            // followed by the weapon name.
            WeaponNameLanguageText.SetTextByStringKey(string.Format("Weapon_Name_{0}", weaponName));

            if (Buttons != null)
            {
                for (int i = 0; i < Buttons.Length; i++)
                {
                    Buttons[i].Disable();
                }
            }


            // The passive text is set up only for weapons in the player's data. Otherwise
            // PassiveText keeps whatever it showed before.
            if (GameApp.data.weapon.ContainsWeapon(weaponName))
            {
                PassiveText.Setup(weaponName);
            }
        }

        public void Select()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Select");
            }
        }

        public void Deselect()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Deselect");
            }

            // Cleared even when Animator is missing, so Decide can fire again after reselection.
            isDecided = false;
        }

        public void Decide()
        {
            if (!isDecided)
            {
                if (Animator != null)
                {
                    Animator.UpdateAnimatorTriggerIfExists("Decide");
                }

                isDecided = true;
            }
        }

        /// <summary>
        /// Selects the button at index and deselects all others. An index outside the array
        /// deselects every button.
        /// </summary>
        public void SelectButton(int index)
        {
            if (Buttons != null)
            {
                for (int i = 0; i < Buttons.Length; i++)
                {
                    if (index == i)
                    {
                        Buttons[i].Select();
                    }
                    else
                    {
                        Buttons[i].Deselect();
                    }
                }
            }
        }

        public void DisableButton()
        {
            if (Buttons != null)
            {
                for (int i = 0; i < Buttons.Length; i++)
                {
                    Buttons[i].Disable();
                }
            }
        }
    }
}
