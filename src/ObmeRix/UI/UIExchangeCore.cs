/*
 * Shows two cores side by side, the first under the "Prev" child and the second under "Next", each
 * with an item view and a description. Setup passes the names straight to the four components, so
 * AutoGetComponents must find all of them. AutoSetting fills the panel with a fixed pair as a
 * sample.
 */
using Lean.Pool;

namespace ObmeRix.UI
{
    public class UIExchangeCore : XBehaviour, IPoolable
    {
        public UCCoreItem PrevCoreItem;
        public UCCoreItem NextCoreItem;

        public UCCoreItemDesc PrevCoreItemDesc;
        public UCCoreItemDesc NextCoreItemDesc;

        public override void AutoGetComponents()
        {
            this.PrevCoreItem = this.FindComponent<UCCoreItem>("Prev/UCCoreItem");
            this.NextCoreItem = this.FindComponent<UCCoreItem>("Next/UCCoreItem");

            PrevCoreItemDesc = this.FindComponent<UCCoreItemDesc>("Prev/UCCoreItemDesc");
            NextCoreItemDesc = this.FindComponent<UCCoreItemDesc>("Next/UCCoreItemDesc");
        }

        public override void AutoSetting()
        {
            Setup(CoreNames.ElectricThunder, CoreNames.FireSpear);
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        /// <summary>
        /// Returns the panel to the pool with no delay.
        /// </summary>
        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        public void Setup(CoreNames prevCoreName, CoreNames nextCoreName)
        {
            PrevCoreItem.Setup(prevCoreName);
            NextCoreItem.Setup(nextCoreName);

            PrevCoreItemDesc.Setup(prevCoreName);
            NextCoreItemDesc.Setup(nextCoreName);
        }
    }
}
