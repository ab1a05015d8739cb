/*
 * Pooled description panel for a gear item. AutoGetComponents caches the child grade items and
 * text components, and Setup pushes the gear's grade, level, name, story and risk text into each
 * of them. It also shows the "Risk Rect" child only for risk-grade gear. The one-argument Setup
 * takes the level from the player's gear, and Despawn returns the panel through ResourcesManager.
 */
using Lean.Pool;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCRiskGearItemDesc : XBehaviour, IPoolable
    {
        public GearNames GearName;
        public Transform Rect;
        public Transform RiskRect;

        public IGradeItem[] GradeItems;
        public UILevelText[] LevelTexts;
        public UIGearNameText[] NameTexts;
        public UIGearStoryText[] StoryTexts;
        public UIRiskGearDescText[] RiskDescTexts;

        public override void AutoGetComponents()
        {
            // Found by child name; if no child is called "Risk Rect", this stays null and the risk
            // section is never toggled.
            RiskRect = transform.Find("Risk Rect");

            GradeItems = GetComponentsInChildren<IGradeItem>();
            LevelTexts = GetComponentsInChildren<UILevelText>();
            NameTexts = GetComponentsInChildren<UIGearNameText>();
            StoryTexts = GetComponentsInChildren<UIGearStoryText>();
            RiskDescTexts = GetComponentsInChildren<UIRiskGearDescText>();
        }

        public override void AutoSetting()
        {
            // Auto-setting fills the panel for the serialized GearName at level 1.
            Setup(GearName, 1);
        }

        public void OnSpawn()
        {
            // Scale is reset on every spawn from the pool.
            localScale = Vector3.one;
        }

        public void OnDespawn()
        {
        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, 0f);
        }

        public void Setup(GearNames gearName)
        {
            // If the gear is not in the player's data, nothing is updated and the panel keeps its
            // earlier content.
            XGear gear = GameApp.data.gear.Find(gearName);
            if (gear != null)
            {
                Setup(gearName, gear.Level);
            }
        }

        public void Setup(GearNames gearName, int level)
        {
            GearName = gearName;

            // With no gear data only GearName is stored and nothing on screen changes.
            GearData gearData = Data.JsonDataManager.FindGearDataClone(gearName);
            if (gearData != null)
            {

                GradeNames grade = gearData.Grade;
                bool isRisk = grade == GradeNames.Risk;

                if (RiskRect != null)
                {
                    RiskRect.gameObject.SetActive(isRisk);
                }

                for (int i = 0; i < GradeItems.Length; i++)
                {
                    GradeItems[i].Setup(grade);
                }
                for (int i = 0; i < LevelTexts.Length; i++)
                {
                    // Full level is level at or above MaxLevel: with MaxLevel 10, level 10 is full
                    // and level 9 is not; a MaxLevel of 0 or less never counts as full.
                    if (gearData.MaxLevel > 0)
                    {
                        bool isFullLevel = level >= gearData.MaxLevel;
                        LevelTexts[i].Setup(level, isFullLevel);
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
                for (int i = 0; i < StoryTexts.Length; i++)
                {
                    StoryTexts[i].Setup(gearName);
                }
                for (int i = 0; i < RiskDescTexts.Length; i++)
                {
                    // Every risk text gets the gear name, with false as the second argument.
                    RiskDescTexts[i].Setup(gearName, false);
                }
            }
        }
    }
}
