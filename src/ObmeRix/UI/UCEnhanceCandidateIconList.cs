/*
 * Fills a fixed row of icons with a weapon's enhances: icon i shows WeaponEnhances[i] and its
 * owned level, and icons past the last enhance are hidden.
 */
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCEnhanceCandidateIconList : XBehaviour
    {
        public WeaponNames WeaponName;
        public UCEnhanceCandidateIcon[] Icons;

        public void Setup(WeaponNames weaponName)
        {
            // For None, the list is left exactly as it was, including WeaponName.
            if (weaponName == WeaponNames.None)
            {
                return;
            }
            WeaponName = weaponName;
            WeaponData weaponData = JsonDataManager.FindWeaponDataClone(WeaponName);
            int lastFrontIndex = 0;
            int level = 0;

            // Icons must have at least as many entries as WeaponEnhances.
            for (int i = 0; i < weaponData.WeaponEnhances.Length; i++)
            {
                Icons[i].SetActive(true);
                Icons[i].SetIcon(WeaponName, weaponData.WeaponEnhances[i]);
                level = GameApp.data.enhance.GetLevel(weaponData.WeaponEnhances[i]);

                // An unowned enhance gets its label cleared and its lock hidden. An owned one only
                // gets its level set, and its lock state is left untouched.
                if (level == 0)
                {
                    Icons[i].ResetLevel();
                    Icons[i].DeactiveLock();
                }
                else
                {
                    Icons[i].SetLevel(level);
                }
                lastFrontIndex = i;
            }

            // Example: 3 enhances and 5 icons give lastFrontIndex 2, so icons 3 and 4 are hidden.
            // With no enhances, hiding starts at icon 1.
            for (int i = lastFrontIndex + 1; i < Icons.Length; i++)
            {
                Icons[i].SetActive(false);
            }
        }
    }
}
