/*
 * Shows one pooled gear entry. Setup looks up the gear's data, passes the gear name to each
 * IGearItem child and the grade to each IGradeItem child, then fills the level text. Select and
 * Deselect forward to the same children. OnInit gathers any child arrays left null, so the entry
 * works whether or not they were assigned beforehand.
 */
using Lean.Pool;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCGearItem : XBehaviour, IPoolable
    {
        public int Index;
        public GearNames GearName;

        /// <summary>
        /// Child parts such as the icon and description texts, each set from the gear name.
        /// </summary>
        public IGearItem[] GearItems;
        public IGradeItem[] GradeItems;

        public UILevelText LevelText;

        //======================================================================
        public override void AutoSetting()
        {
            // Redraws from the stored GearName; when it is None, nothing changes.
            Setup(GearName);
        }

        public override void AutoGetComponents()
        {
            LevelText = GetComponentInChildren<UILevelText>();
            GearItems = GetComponentsInChildren<IGearItem>();
            GradeItems = GetComponentsInChildren<IGradeItem>();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Each lookup runs only when its field is null, so components that were already
            // assigned are kept.
            if (LevelText == null)
            {
                LevelText = GetComponentInChildren<UILevelText>();
            }
            if (GearItems == null)
            {
                GearItems = GetComponentsInChildren<IGearItem>();
            }
            if (GradeItems == null)
            {
                GradeItems = GetComponentsInChildren<IGradeItem>();
            }
        }

        public void Setup(GearNames gearName)
        {
            // None returns before anything is written, so the previous display stays.
            if (gearName == GearNames.None)
            {
                return;
            }

            GearName = gearName;
            GearData gearData = JsonDataManager.FindGearDataClone(gearName);
            GradeNames grade = gearData.Grade;

            for (int i = 0; i < GearItems.Length; i++)
            {
                GearItems[i].Setup(gearName);
            }
            for (int i = 0; i < GradeItems.Length; i++)
            {
                GradeItems[i].Setup(grade);
            }

            //LevelText
            if (LevelText != null)
            {
                // The owned level from save data, or 1 when the gear is not owned.
                int level = GetLevel(gearName);
                //Max Level Text 세팅
                if (gearData.MaxLevel > 0)
                {
                    // A MaxLevel above 0 is a cap: level 5 with MaxLevel 5 marks it max, and
                    // MaxLevel 0 never does.
                    bool isMax = level >= gearData.MaxLevel;
                    LevelText.Setup(level, isMax);
                }
                else
                {
                    LevelText.Setup(level, false);
                }
            }
        }

        private int GetLevel(GearNames gearName)
        {
            // Falls back to 1 when no game data is loaded or the gear has no entry.
            if (GameApp.data != null && GameApp.data.gear.ContainsKey(gearName))
            {
                return GameApp.data.gear.Find(gearName).Level;
            }
            return 1;
        }

        public void Select()
        {
            for (int i = 0; i < GearItems.Length; i++)
            {
                GearItems[i].Select();
            }

            for (int i = 0; i < GradeItems.Length; i++)
            {
                GradeItems[i].Select();
            }
        }

        public void Deselect()
        {
            for (int i = 0; i < GearItems.Length; i++)
            {
                GearItems[i].Deselect();
            }

            for (int i = 0; i < GradeItems.Length; i++)
            {
                GradeItems[i].Deselect();
            }
        }
    }
}
