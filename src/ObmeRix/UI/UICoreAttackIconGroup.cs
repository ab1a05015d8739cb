/*
 * Fills five icon slots and five grade slots, one per core attack method, from the cores found in
 * the shared game data.
 */
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UICoreAttackIconGroup : XBehaviour
    {
        public ICoreItem[] CoreItems;
        public IGradeItem[] GradeItems;

        /// <summary>
        /// Slot order is fixed: attack 0, skill 1, dash 2, sub weapon 3, active 4.
        /// </summary>
        public void Setup()
        {
            Setup(CoreAttackMethods.Attack, 0);
            Setup(CoreAttackMethods.Skill, 1);
            Setup(CoreAttackMethods.Dash, 2);
            Setup(CoreAttackMethods.SubWeapon, 3);
            Setup(CoreAttackMethods.Active, 4);
        }

        private void Setup(CoreAttackMethods coreAttackMethod, int index)
        {
            XCore xCore = GameApp.data.core.Find(coreAttackMethod);

            // Slots past an array's length are skipped. A group with three core items fills only
            // attack, skill and dash.
            if (CoreItems.Length > index)
            {
                if (xCore != null)
                {
                    CoreItems[index].Setup(xCore.Name);
                }
                else
                {
                    // With no core for the method, the icon receives CoreNames.None and the grade
                    // falls back to Normal.
                    CoreItems[index].Setup(CoreNames.None);
                }
            }

            if (GradeItems.Length > index)
            {
                if (xCore != null)
                {
                    GradeItems[index].Setup(xCore.Grade);
                }
                else
                {
                    GradeItems[index].Setup(GradeNames.Normal);
                }
            }
        }
    }
}
