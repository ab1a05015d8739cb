/*
 * Map object that grants and equips a weapon when operated. WeaponNameString and WeaponName are
 * kept in step both ways: OnValidate parses the string into the enum, and AutoSetting writes the
 * enum back as a string. Locking also locks the sensor. Leaving the Operate animation state calls
 * Operated.
 */
namespace ObmeRix
{
    public class WeaponLocker : MapObject
    {
        public WeaponNames WeaponName;

        public string WeaponNameString;

        private void OnValidate()
        {
            if (!string.IsNullOrEmpty(WeaponNameString))
            {
                // Only a string that converts to a weapon other than None overwrites WeaponName;
                // an empty or unknown string leaves it as is.
                var value = WeaponNameString.ConvertToWeapon();
                if (value != WeaponNames.None)
                {
                    WeaponName = value;
                }
            }
        }

        public override void AutoSetting()
        {
            if (WeaponName != WeaponNames.None)
            {
                WeaponNameString = WeaponName.ToString();
            }
        }

        public override void Lock()
        {
            base.Lock();

            if (_sensor != null)
            {
                _sensor.Lock();
            }
        }

        public override void Operate()
        {
            base.Operate();

            // The weapon is added first, then set as current.
            GameApp.data.weapon.AddWeapon(WeaponName);
            GameApp.data.weapon.SetWeapon(WeaponName);

            // Removes the main-weapon deprivation buff if present, so the new weapon is not left
            // blocked.
            if (CharacterManager.playerCharacter.buffSystem.ContainsKey(BuffNames.MainWeaponDeprivation))
            {
                CharacterManager.playerCharacter.buffSystem.Remove(BuffNames.MainWeaponDeprivation);
            }

            CharacterManager.playerCharacter.characterAnimator.AnimationForceEquip();
        }

        public override void OnAnimatorOperateStateExit()
        {
            base.OnAnimatorOperateStateExit();

            Operated();
        }

        public override void Operated()
        {
            base.Operated();
        }
    }
}
