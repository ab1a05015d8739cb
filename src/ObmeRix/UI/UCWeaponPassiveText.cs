/*
 * Shows the name and level of the passive currently set on a weapon, or the "Empty" string when
 * there is no weapon or the level is 0. It refreshes from the player's current weapon on start, on
 * enable and when the language changes. The language handler is registered in OnStart and removed
 * in OnRelease.
 */
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCWeaponPassiveText : UCBaseText
    {
        protected override void OnEnabled()
        {
            base.OnEnabled();

            Setup(GameApp.data.weapon.CurrentWeaponName);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Setup(GameApp.data.weapon.CurrentWeaponName);

            GlobalEvent.Register(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnLanguageChanged);
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            GlobalEvent.Unregister(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnLanguageChanged);
        }

        private void OnLanguageChanged()
        {
            Setup(GameApp.data.weapon.CurrentWeaponName);
        }

        public void Setup(WeaponNames weaponName)
        {
            XWeapon weapon = GameApp.data.weapon.FindWeapon(weaponName);
            if (weapon != null)
            {
                string passiveName = StringGetter.GetWeaponPassiveName(weapon.CurrentWeaponPassive);
                int passiveLevel = weapon.GetCurrentWeaponPassiveLevel();
                // Level 0 falls through to the Empty text, just as a missing weapon does.
                if (passiveLevel != 0)
                {
                    // The level is placed into a format string taken from the string table, then
                    // appended to the passive name after a space.
                    string levelString = string.Format(Data.JsonDataManager.FindStringClone("LevelColorFormat"), passiveLevel);
                    string fullName = string.Format("{0} {1}", passiveName, levelString);
                    SetText(fullName);    // 예) "미확인된 추적자 Lv.5"
                    return;
                }
            }
            string text = Data.JsonDataManager.FindStringClone("Empty");
            SetText(text);
            RefreshFont();
        }
    }
}
