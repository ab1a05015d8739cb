/*
 * Fills a description panel for one core: its level, grade marks, name, subtitle, description and
 * value texts. Setup by name reads the player's owned core and does nothing if that core is
 * absent. The full Setup reads the static core data and drives each text's SetName, SetGrade or
 * SetAttackMethod before its Refresh. SetIsMine flags all four texts as the player's core.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix.UI
{
	public class UCCoreItemDesc : XBehaviour, Lean.Pool.IPoolable
	{
		public Transform Rect;
		public UILevelText LevelText;
		public IGradeItem[] GradeItems;
		public UCCoreText NameText;
		public UCCoreText SubtitleText;
		public UCCoreText DescText;
		public UCCoreText ValueText;

		public override void AutoSetting()
		{
			// Fills the panel with fixed sample values.
			Setup(CoreNames.ShockGrenade, GradeNames.Epic, 5);
		}

		public override void AutoGetComponents()
		{
			Rect = transform.Find("Rect");
			GradeItems = GetComponentsInChildren<IGradeItem>();
			LevelText = transform.GetComponentInChildren<UILevelText>();
			NameText = transform.FindComponent<UCCoreText>("Rect/Name Text");
			SubtitleText = transform.FindComponent<UCCoreText>("Rect/Subtitle Text");
			DescText = transform.FindComponent<UCCoreText>("Rect/Desc Text");
			ValueText = transform.FindComponent<UCCoreText>("Rect/Value Text");
		}

		public override void AutoNaming()
		{
		}

		public void OnSpawn()
		{
			// Pooled instances are reused, so the scale is reset to one on each spawn.
			localScale = Vector3.one;
		}

		public void OnDespawn()
		{
		}

		public void SetIsMine(bool value)
		{
			if (NameText != null)
			{
				NameText.IsMyCore = value;
			}

			if (SubtitleText != null)
			{
				SubtitleText.IsMyCore = value;
			}

			if (DescText != null)
			{
				DescText.IsMyCore = value;
			}

			if (ValueText != null)
			{
				ValueText.IsMyCore = value;
			}
		}

		public void Setup(CoreNames coreName)
		{
			XCore core = GameApp.data.core.Find(coreName);
			if (core != null)
			{
				GradeNames gradeName = core.Grade.IntToEnum32<GradeNames>();
				Setup(coreName, gradeName, core.Level);
			}
		}

		public void Setup(CoreNames coreName, GradeNames gradeName, int level)
		{
			CoreData coreData = JsonDataManager.FindCoreDataClone(coreName);

			if (LevelText != null)
			{
				// A MaxLevel of 0 or less never marks max. Otherwise, level 5 against a MaxLevel
				// of 5 is shown as max.
				if (coreData.MaxLevel > 0)
				{
					bool isMax = level >= coreData.MaxLevel;
					LevelText.Setup(level, isMax);
				}
				else
				{
					LevelText.Setup(level, false);
				}
			}

			if (GradeItems != null)
			{
				for (int i = 0; i < GradeItems.Length; i++)
				{
					GradeItems[i].Setup(gradeName);
				}
			}

			RefreshNameText(coreName);
			RefreshSubtitleText(coreData);
			RefreshDescText(coreName, gradeName);
			RefreshValueText(coreName, gradeName);
		}

		private void RefreshNameText(CoreNames coreName)
		{
			if (NameText != null)
			{
				NameText.SetName(coreName);
				NameText.Refresh();
			}
		}

		private void RefreshSubtitleText(CoreData coreData)
		{
			if (SubtitleText != null)
			{
				// The subtitle is keyed by the data's Name field, while the name and description
				// texts take the enum.
				SubtitleText.SetName(coreData.Name);
				SubtitleText.SetAttackMethod(coreData.CoreAttackMethod);
				SubtitleText.Refresh();
			}
		}

		private void RefreshDescText(CoreNames coreName, GradeNames gradeName)
		{
			if (DescText != null)
			{
				DescText.SetName(coreName);
				DescText.SetGrade(gradeName);
				DescText.Refresh();
			}
		}

		private void RefreshValueText(CoreNames coreName, GradeNames gradeName)
		{
			if (ValueText != null)
			{
				ValueText.SetName(coreName);
				ValueText.SetGrade(gradeName);
				ValueText.Refresh();
			}
		}
	}
}
