/*
 * Fills every cooking item among its children with the same dish, buffs, tier and affinity.
 * AutoSetting builds a sample: a random tier from RandomEx.Range(2, 5), a dish for that tier, and
 * the tier clamped to 1..3 as the buff count, so tier 4 gives 3 buffs and tier 2 gives 2.
 */
using Lean.Pool;

using System.Collections.Generic;

using ObmeRix.Data;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UICookingDetails : XBehaviour, IPoolable
    {
        public ICookingItem[] CookingItems;

        public override void AutoGetComponents()
        {
            this.CookingItems = base.GetComponentsInChildren<ICookingItem>();
        }

        public override void AutoSetting()
        {
            CookingAssetData assetData = AssetManager.GetCookingAssetDataClone();

            int tier = RandomEx.Range(2, 5);
            int cookingTID = assetData.PickCookingTID(tier);
            int[] cookingBuffs = assetData.PickBuffs(tier, Mathf.Clamp(tier, 1, 3));

            Setup(cookingTID, cookingBuffs, tier, 0);
        }

        public void Setup(int cookingTID, IList<int> cookingBuffs, int tier, int affinity)
        {
            // On each item, tier and affinity are set before Setup(cookingTID). A null buff list
            // skips only the buff setup.
            for (int i = 0; i < CookingItems.Length; ++i)
            {
                CookingItems[i].SetTier(tier);
                CookingItems[i].SetAffinity(affinity);
                CookingItems[i].Setup(cookingTID);

                if (cookingBuffs != null)
                {
                    CookingItems[i].Setup(cookingBuffs);
                }
            }
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }
    }
}
