/*
 * Result dialog that, once the base dialog has processed its parameters, points every weapon item
 * at the currently equipped weapon name and then sets up the core attack icon group.
 */
using UnityEngine;
using UnityEngine.UI;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class DialogGameResult : XDialog
    {
        [Header("Property")]
        public IWeaponItem[] WeaponItems;
        public UICoreAttackIconGroup CoreAttackIconGroup;

        public override DialogNames DialogName
        {
            get
            {
                return DialogNames.GameResult;
            }
        }

        public override void Setup(object[] param)
        {
            base.Setup(param);
            SetupWeapon();
            SetupCore();
        }

        void SetupWeapon()
        {
            // An unassigned or empty weapon array leaves the weapon items untouched, but the core
            // group is still set up.
            if (WeaponItems == null || WeaponItems.Length == 0)
            {
                return;
            }

            for (int i = 0; i < WeaponItems.Length; ++i)
            {
                WeaponItems[i].Setup(GameApp.data.weapon.CurrentWeaponName);
            }
        }

        void SetupCore()
        {
            if (CoreAttackIconGroup != null)
            {
                CoreAttackIconGroup.Setup();
            }
        }

    }
}
