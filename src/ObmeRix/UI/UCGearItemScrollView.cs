/*
 * Builds a scrolling list with one item per gear key in GameApp.data.gear and shows a description
 * panel beside the selected item. Start and enable both call Initialize, which fills MyGearItems
 * only while it is empty. The gear data is cloned, entries that are null or GearNames.None are
 * dropped, the rest is ordered by SortEx, and one item is spawned per distinct TID. OnMove
 * highlights the item at the base class's _selectedIndex, deselects the others and shows either
 * the risk panel or the normal panel, despawning the other one first. Disabling despawns every
 * item, so the next enable rebuilds the list from the current data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCGearItemScrollView : UCBaseScrollView
    {
        public Transform ContentPoint;

        /// <summary>
        /// Spawned items in sorted order; the list index is compared with _selectedIndex in OnMove,
        /// and ClearItems empties the list on disable.
        /// </summary>
        public List<UCGearItem> MyGearItems;

        public Transform DescriptionPoint;

        /// <summary>
        /// Null while no normal panel is spawned; the spawn and despawn helpers keep at most one
        /// instance referenced here.
        /// </summary>
        public UCGearItemDesc Decription;
        public UCRiskGearItemDesc RiskDecription;

        /// <summary>
        /// Cloned again for the selected item on each OnMove and read only for its Grade.
        /// </summary>
        private Data.GearData _selectedGearData;

        protected override void OnStart()
        {
            base.OnStart();
            // Both start and enable call Initialize; because of the Count check, whichever call
            // finds items already built does nothing.
            Initialize();
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();
            Initialize();
        }
        protected override void OnDisabled()
        {
            base.OnDisabled();
            // Emptying the list here makes the Count check in Initialize pass on the next enable,
            // so the list is rebuilt from fresh data.
            ClearItems();
        }

        private void Initialize()
        {
            // Without game data nothing is built and the list stays empty, so a later start or
            // enable tries again.
            if (GameApp.data == null)
            {
                return;
            }

            if (MyGearItems == null)
            {
                MyGearItems = new List<UCGearItem>();
            }

            // A non-empty list means the items are already spawned, and returning here keeps them
            // from being added twice.
            if (MyGearItems.Count != 0)
            {
                return;
            }

            List<Data.GearData> gearDatas = GetSortedGearDatas();

            for (int i = 0; i < gearDatas.Count; i++)
            {
                // Skips TIDs that are already listed: if two keys yield the same TID, only the
                // first sorted entry gets an item.
                if (ContainsItemKey(gearDatas[i].TID))
                {
                    continue;
                }

                AddItem(gearDatas[i].TID);
            }
        }

        /// <summary>
        /// Clones the data for each gear key, drops entries that are null or GearNames.None, and
        /// returns the rest in the order SortEx gives.
        /// </summary>
        private List<Data.GearData> GetSortedGearDatas()
        {
            List<Data.GearData> gearDatas = new List<Data.GearData>();

            Data.GearData gearData;
            for (int i = 0; i < GameApp.data.gear.Keys.Length; i++)
            {
                gearData = Data.JsonDataManager.FindGearDataClone(GameApp.data.gear.Keys[i]);
                if (gearData == null || gearData.Name == GearNames.None)
                {
                    continue;
                }

                gearDatas.Add(gearData);
            }

            SortEx.SortGearData(gearDatas);

            return gearDatas;
        }

        public override void SetInputBlock(bool value)
        {
            base.SetInputBlock(value);

            // While input is blocked every item is deselected, so no highlight is left behind.
            if (InputBlock && MyGearItems != null)
            {
                for (int i = 0; i < MyGearItems.Count; i++)
                {
                    MyGearItems[i].Deselect();
                }
            }

            if (MyGearItems.Count > 0)
            {
                // Blocking also removes both description panels; they come back on the next
                // OnMove.
                if (value)
                {
                    DespawnRiskGearItemDescription();
                    DespawnGearItemDescription();
                }
            }
        }

        protected override void OnMove()
        {
            if (MyGearItems == null)
            {
                return;
            }

            for (int i = 0; i < MyGearItems.Count; i++)
            {
                if (MyGearItems[i] == null)
                {
                    continue;
                }

                // Only the item at _selectedIndex is selected and gets a panel; every other
                // non-null item is deselected in the same pass.
                if (_selectedIndex == i)
                {
                    MyGearItems[i].Select();

                    _selectedGearData = Data.JsonDataManager.FindGearDataClone(MyGearItems[i].GearName);
                    // Risk-grade gear uses its own panel type, and the other panel is despawned
                    // first so the two never show together.
                    if (_selectedGearData.Grade == GradeNames.Risk)
                    {
                        DespawnGearItemDescription();

                        SpawnRiskGearItemDescription();
                        // The panel is placed at the selected item's position, so it moves with
                        // the selection.
                        SetupRiskGearItemDescription(MyGearItems[i].GearName, MyGearItems[i].position);
                    }
                    else
                    {
                        DespawnRiskGearItemDescription();

                        SpawnGearItemDescription();
                        SetupGearItemDescription(MyGearItems[i].GearName, MyGearItems[i].position);
                    }
                }
                else
                {
                    MyGearItems[i].Deselect();
                }
            }
        }

        /// <summary>
        /// Reapplies highlight and description for whatever _selectedIndex the base class currently
        /// holds.
        /// </summary>
        public void SelectFirstItem()
        {
            OnMove();
        }

        #region Description

        void SpawnGearItemDescription()
        {
            // Spawns only when no panel exists, so moving between normal items reuses one panel
            // and only Setup changes.
            if (Decription == null)
            {
                Decription = ResourcesManager.SpawnGearDecription(DescriptionPoint);
            }
        }

        void DespawnGearItemDescription()
        {
            if (Decription != null)
            {
                Decription.Despawn();
                // Cleared after despawning so the next spawn call creates a new panel instead of
                // reusing one that was returned.
                Decription = null;
            }
        }

        void SetupGearItemDescription(GearNames coreName, Vector3 descPosition)
        {
            if (Decription != null)
            {
                Decription.Setup(coreName);
                Decription.position = descPosition;
            }
        }

        #endregion Description

        #region RiskDescription

        void SpawnRiskGearItemDescription()
        {
            if (RiskDecription == null)
            {
                RiskDecription = ResourcesManager.SpawnRiskGearDecription(DescriptionPoint);
            }
        }

        void DespawnRiskGearItemDescription()
        {
            if (RiskDecription != null)
            {
                RiskDecription.Despawn();
                RiskDecription = null;
            }
        }

        void SetupRiskGearItemDescription(GearNames coreName, Vector3 descPosition)
        {
            if (RiskDecription != null)
            {
                RiskDecription.Setup(coreName);
                RiskDecription.position = descPosition;
            }
        }

        #endregion RiskDescription

        #region Items

        /// <summary>
        /// Compares the TID with each item's GearName converted to int by BitConvert; an empty or
        /// null list returns false.
        /// </summary>
        public bool ContainsItemKey(int gearTID)
        {
            if (MyGearItems == null || MyGearItems.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < MyGearItems.Count; i++)
            {
                if (BitConvert.Enum32ToInt(MyGearItems[i].GearName) == gearTID)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddItem(int gearTID)
        {
            // The TID is converted back to GearNames, the same mapping that ContainsItemKey
            // reverses.
            GearNames gearName = BitConvert.IntToEnum32<GearNames>(gearTID);

            string resourcePath = "UCGearItem";

            if (!string.IsNullOrEmpty(resourcePath))
            {
                // Spawned under the base class's Grid transform.
                UCGearItem item = ResourcesManager.SpawnPrefab<UCGearItem>(resourcePath, Grid.transform);
                if (item != null)
                {
                    // Scale is forced to one so the item does not keep the scale it had when
                    // spawned.
                    item.transform.localScale = Vector3.one;
                    item.Setup(gearName);
                    // New items start unhighlighted; OnMove applies the selection.
                    item.Deselect();

                    MyGearItems.Add(item);
                }
            }
        }

        public void RemoveItem(int gearTID)
        {
            // Despawns and removes only the first item whose converted GearName matches, then
            // returns.
            for (int i = 0; i < MyGearItems.Count; i++)
            {
                if (BitConvert.Enum32ToInt(MyGearItems[i].GearName) == gearTID)
                {
                    ResourcesManager.Despawn(MyGearItems[i].gameObject, 0f);
                    MyGearItems.RemoveAt(i);
                    return;
                }
            }
        }

        public void ClearItems()
        {
            if (MyGearItems == null || MyGearItems.Count == 0)
            {
                return;
            }

            for (int i = 0; i < MyGearItems.Count; i++)
            {
                ResourcesManager.Despawn(MyGearItems[i].gameObject, 0f);
            }
            // The list is cleared after the loop, because removing entries inside the loop would
            // shift the indexes.
            MyGearItems.Clear();
        }

        #endregion Items
    }
}
