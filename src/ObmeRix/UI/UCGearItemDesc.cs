/*
 * Fills a pooled gear detail panel: grade items, level texts, name, description and story texts.
 * Setup(gearName) takes the owned level from save data, and Setup(gearName, level) draws every
 * part from the gear data. Risk-grade gear hides the Rect child. OnSpawn resets the scale, and
 * Despawn returns the object through ResourcesManager.
 */
using Lean.Pool;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCGearItemDesc : XBehaviour, IPoolable
    {
        public GearNames GearName;

        public Transform Rect;
        public IGradeItem[] GradeItems;
        public UILevelText[] LevelTexts;

        public UIGearNameText[] NameTexts;
        public UIGearDescText[] DescTexts;
        public UIGearStoryText[] StoryTexts;

        //======================================================================

        public override void AutoGetComponents()
        {
            Rect = transform.Find("Rect");
            GradeItems = GetComponentsInChildren<IGradeItem>();
            LevelTexts = GetComponentsInChildren<UILevelText>();
            NameTexts = GetComponentsInChildren<UIGearNameText>();
            DescTexts = GetComponentsInChildren<UIGearDescText>();
            StoryTexts = GetComponentsInChildren<UIGearStoryText>();
        }

        public override void AutoSetting()
        {
            // Previews the stored gear at level 1.
            Setup(GearName, 1);
        }

        public void OnSpawn()
        {
            // Resets the scale each time it is taken from the pool.
            localScale = Vector3.one;
        }

        public void OnDespawn()
        {
        }

        public void Despawn()
        {
            // Returns the object to the pool with no delay.
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        public void Setup(GearNames gearName)
        {
            // If the gear is not owned, nothing is updated.
            if (GameApp.data.gear.ContainsKey(gearName))
            {
                XGear xGear = GameApp.data.gear.Find(gearName);
                Setup(gearName, xGear.Level);
            }
        }

        public void Setup(GearNames gearName, int level)
        {
            GearName = gearName;
            GearData gearData = JsonDataManager.FindGearDataClone(gearName);
            // If no data is found, GearName is still stored but none of the texts change.
            if (gearData != null)
            {
                GradeNames grade = gearData.Grade;
                // Risk-grade gear hides the Rect child; every other grade shows it.
                bool isRiskGear = (grade == GradeNames.Risk);
                if (Rect != null)
                {
                    Rect.gameObject.SetActive(!isRiskGear);
                }

                for (int i = 0; i < GradeItems.Length; i++)
                {
                    GradeItems[i].Setup(grade);
                }

                for (int i = 0; i < LevelTexts.Length; i++)
                {
                    //Max Level Text 세팅
                    if (gearData.MaxLevel > 0)
                    {
                        // Level 5 with MaxLevel 5 shows as max; MaxLevel 0 never does.
                        bool isMax = level >= gearData.MaxLevel;
                        LevelTexts[i].Setup(level, isMax);
                    }
                    else
                    {
                        LevelTexts[i].Setup(level, false);
                    }
                }

                for (int i = 0; i < NameTexts.Length; i++)
                {
                    NameTexts[i].Setup(gearName);
                }

                for (int i = 0; i < DescTexts.Length; i++)
                {
                    // Passing false, false shows the plain description, not the selected one.
                    DescTexts[i].Setup(gearName, false, false);
                }

                for (int i = 0; i < StoryTexts.Length; i++)
                {
                    StoryTexts[i].Setup(gearName);
                }
            }
        }
    }
}
