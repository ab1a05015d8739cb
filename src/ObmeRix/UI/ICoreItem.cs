/*
 * Base for core UI widgets: select and deselect hooks plus empty virtual Setup overloads that take
 * a core type, a core name, or a weapon and a core name.
 */
namespace ObmeRix.UI
{
    public abstract class ICoreItem : XBehaviour
    {
        public abstract void Select();

        public abstract void Deselect();

        public virtual void Setup(CoreTypes coreType)
        {
        }

        public virtual void Setup(CoreNames coreName)
        {
        }

        public virtual void Setup(WeaponNames weaponName, CoreNames coreName)
        {
        }
    }
}
