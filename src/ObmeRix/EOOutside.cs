/*
 * EO outside opens the core-enhancement dialog. Each Spawn rebuilds the candidate list from the
 * player's weapon core, and SetDialogParams passes the core type, the candidates and two fixed
 * flags into the dialog. The first talk opens the dialog straight away. CheckCoreEnhancesMaxLevel
 * always returns false, so CheckComplete and TryTalkInCompleted are false and Operated leaves
 * isOperated false.
 */
using System.Collections.Generic;

namespace ObmeRix
{
	public class EOOutside : NPC
	{
		public bool UseForceSpawn;
		private List<CoreNames> myCandidates = new List<CoreNames>();

		private Data.XCore myCore;
		private CoreTypes coreType;

		public override DialogNames DialogName
		{
			get
			{
				return DialogNames.EnhanceCore;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Lets a scene place her visibly without waiting for other spawn logic.
			if (UseForceSpawn)
			{
				Spawn();
			}
		}

		public override void Spawn()
		{
			base.Spawn();

			// Rebuilt on every spawn so the candidates follow the current weapon core.
			SeuptCandidates();
		}

		public override bool CheckComplete()
		{
			return CheckCompleteTutorial() && CheckCoreEnhancesMaxLevel();
		}

		public override bool TryTalkInCompleted()
		{
			return CheckCoreEnhancesMaxLevel() && base.TryTalkInCompleted();
		}

		protected override void OnCloseTalkbox()
		{
			if (!CheckCompleteTutorial())
			{
				StartOpenDialog();
				DespawnExclamation();
			}
			base.OnCloseTalkbox();
		}

		public override bool TryTalk()
		{
			if (isLocked)
			{
				return false;
			}

			if (!ActiveInHierarchy)
			{
				return false;
			}

			if (!UseTalk)
			{
				return false;
			}

			return SetupTalkBox(false);
		}

		public override bool TryOperate()
		{
			return base.TryOperate();
		}

		public override void Operate()
		{
			base.Operate();

			StartOpenDialog();
		}

		public override void Operated()
		{
			base.Operated();

			// Always false here, which keeps her operable after every dialog.
			isOperated = CheckCoreEnhancesMaxLevel();
		}

		public override bool TrySpawnInteraction()
		{
			if (!CheckCompleteTutorial())
			{
				return false;
			}

			return base.TrySpawnInteraction();
		}

		public override bool TrySpawnTalkInteraction()
		{
			if (!CheckCompleteTutorial())
			{
				return true;
			}

			return base.TrySpawnTalkInteraction();
		}

		protected override bool TrySpawnExclamation()
		{
			if (!isSpawned)
			{
				return false;
			}

			if (CheckCompleteTutorial())
			{
				return false;
			}

			return base.TrySpawnExclamation();
		}

		private bool CheckCoreEnhancesMaxLevel()
		{
			return false;
		}

		private void SeuptCandidates()
		{
			// Cleared first so repeated spawns do not keep stale names.
			myCandidates.Clear();

			myCore = GameApp.data.core.Find(CoreAttackMethods.Weapon);
			if (myCore != null)
			{
				coreType = myCore.GetCoreType();

				// When Contains with 5 passes, three new candidates are offered; otherwise the
				// current core comes first, followed by two new ones.
				if (GameApp.data.core.Contains(CoreAttackMethods.Weapon, 5))
				{
					myCandidates.AddRange(CoreEx.PickEnhanceCoreCandidateNames(3));
				}
				else
				{
					myCandidates.Add(myCore.Name);
					myCandidates.AddRange(CoreEx.PickEnhanceCoreCandidateNames(2));
				}
			}
			else
			{
				// With no weapon core, the type is picked at random and three candidates fill the
				// list.
				coreType = CoreEx.PickWeaponCoreType();
				myCandidates.AddRange(CoreEx.PickEnhanceCoreCandidateNames(3));
			}
		}

		protected override void SetDialogParams()
		{
			bool is_allow_enhance = false;
			bool is_Allow_added = false;
			// The values are passed by position, and both flags are fixed to false.
			dialogParams = new object[]
			{
				coreType,
				myCandidates.ToArray(),
				is_allow_enhance,
				is_Allow_added,
			};
		}

		protected override void OnClosedDialog()
		{
			base.OnClosedDialog();
			Operated();
		}
	}
}
