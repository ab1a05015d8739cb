/*
 * Draws one core slot: the core parts, the grade marks and a level text with an optional
 * double-level mark. Setup by name looks up the player's owned core, using Normal grade and level
 * 1 when it is not owned, together with the current weapon. It then passes everything to the full
 * Setup, which fans out to the child ICoreItem and IGradeItem parts. SetAddLevel sets the bonus
 * and the cap that the level text reads, so it is called before Setup.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
	public class UCCoreItem : XBehaviour, Lean.Pool.IPoolable
	{
		public CoreNames CoreName;
		public UILevelText LevelText;
		public UCBaseText DoubleLevelText;
		public ICoreItem[] CoreItems;
		public IGradeItem[] GradeItems;
		public UIGradeInline GradeInline;
		public Transform DescPoint;
		public bool UseInline;
		private int _level = 0;
		private bool _isDoubleLevelUp = false;
		private int _addLevel = 0;
		private int _maxLevel = 0;

		public override void AutoSetting()
		{
			Setup(CoreName);
		}

		public override void AutoGetComponents()
		{
			LevelText = GetComponentInChildren<UILevelText>();
			DoubleLevelText = this.FindComponent<UCBaseText>("Level Group/Double Level Text");
			CoreItems = GetComponentsInChildren<ICoreItem>();
			GradeItems = GetComponentsInChildren<IGradeItem>();
			GradeInline = GetComponentInChildren<UIGradeInline>();
		}

		public override void AutoNaming()
		{
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (!UseInline && GradeInline != null)
			{
				GradeInline.SetActive(false);
			}
		}

		public void OnSpawn()
		{
		}

		public void OnDespawn()
		{
		}

		public void SetAddLevel(int addLevel, int maxLevel)
		{
			_addLevel = addLevel;
			// A cap of 0 or less means uncapped and is stored as 999.
			_maxLevel = maxLevel > 0 ? maxLevel : 999;
		}

		public void Setup(CoreNames coreName)
		{
			// None leaves the slot as it is. Initialze sets None, so a later Refresh changes
			// nothing.
			if (coreName == CoreNames.None)
			{
				return;
			}

			WeaponNames weaponName = GameApp.data.weapon.CurrentWeaponName;
			GradeNames gradeName = GradeNames.Normal;
			int level = 1;

			if (GameApp.data.core.ContainsKey(coreName))
			{
				XCore core = GameApp.data.core.Find(coreName);
				gradeName = core.Grade.IntToEnum32<GradeNames>();
				level = core.Level;
			}
			Setup(weaponName, coreName, gradeName, level);
		}

		public void Setup(WeaponNames weaponName, CoreNames coreName, GradeNames gradeName, int level)
		{
			CoreName = coreName;
			_level = level;

			for (int i = 0; i < CoreItems.Length; i++)
			{
				// Each core part gets both the weapon-aware setup and the name-only setup.
				CoreItems[i].Setup(weaponName, coreName);
				CoreItems[i].Setup(coreName);
			}

			for (int i = 0; i < GradeItems.Length; i++)
			{
				GradeItems[i].Setup(gradeName);
			}

			if (LevelText != null)
			{
				// Example: level 4 with a bonus of 2 and a cap of 5 gives 6, which is clamped to 5
				// and shown as max.
				int upgradeLevel = Mathf.Min((level + _addLevel), _maxLevel);

				if (_maxLevel > 0)
				{
					bool isMax = upgradeLevel >= _maxLevel;
					LevelText.Setup(upgradeLevel, isMax);
				}
				else
				{
					LevelText.Setup(upgradeLevel, false);
				}
			}

			if (DoubleLevelText != null)
			{
				// The double-level mark shows only for a bonus above 1 that stays within the cap.
				// Level 3 with a bonus of 2 and a cap of 5 shows it; level 4 hides it.
				if ((level + _addLevel) > _maxLevel)
				{
					DoubleLevelText.SetActive(false);
				}
				else
				{
					DoubleLevelText.SetActive((_addLevel > 1));
				}
			}
		}

		public void Initialze()
		{
			CoreName = CoreNames.None;
		}

		public void Refresh()
		{
			Setup(this.CoreName);
		}

		public void Select()
		{
			for (int i = 0; i < GradeItems.Length; i++)
			{
				GradeItems[i].Select();
			}

			if (LevelText != null)
			{
				LevelText.Select();
			}
		}

		public void Deselect()
		{
			for (int i = 0; i < GradeItems.Length; i++)
			{
				GradeItems[i].Deselect();
			}

			if (LevelText != null)
			{
				LevelText.Deselect();
			}
		}
	}
}
