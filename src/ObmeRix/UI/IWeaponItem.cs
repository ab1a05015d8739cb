/*
 * Abstract base for UI items filled from a weapon name, with select and deselect hooks.
 */
using UnityEngine;


namespace ObmeRix.UI
{
    public abstract class IWeaponItem : XBehaviour
    {
        public abstract void Setup(WeaponNames weaponName);
        public abstract void Select();
        public abstract void Deselect();
    }
}
