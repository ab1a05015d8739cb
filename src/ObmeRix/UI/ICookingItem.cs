/*
 * Base for cooking UI widgets. It holds a tier and an affinity that the caller sets, and it turns
 * an integer ID or a list of buff IDs into calls to virtual Setup overloads that subclasses
 * override.
 */
using System.Collections.Generic;

namespace ObmeRix.UI
{
    public abstract class ICookingItem : XBehaviour
    {
        public int tier;
        public int affinity;

        public abstract void Select();
        public abstract void Deselect();

        public void SetTier(int tier)
        {
            this.tier = tier;
        }

        public void SetAffinity(int affinity)
        {
            this.affinity = affinity;
        }

        public void Setup(int cookingTID)
        {
            // Converts the integer ID into a CookingNames value and passes it to the virtual
            // overload.
            Setup(BitConvert.IntToEnum32<CookingNames>(cookingTID));
        }

        public virtual void Setup(CookingNames cookingName)
        {
        }

        public void Setup(IList<int> cookingBuffTID)
        {
            // A null list returns early, so the buff-array overload is not called for it.
            if (cookingBuffTID == null)
            {
                return;
            }

            Setup(cookingBuffTID.ToBuffs());
        }

        public virtual void Setup(BuffNames[] cookingBuffNames)
        {
        }
    }
}
