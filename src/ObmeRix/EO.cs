/*
 * EO appears once her affinity is above zero and offers weapon-core showcases until the player
 * owns a weapon core. The picked core types are saved to GamePrefs under numbered keys, so the
 * same showcases return after a reload. An affinity change picks new types before the showcases
 * spawn, and any core gained tells every showcase to react. Completion needs both the tutorial and
 * a weapon core.
 */
using UnityEngine;

namespace ObmeRix
{
	public class EO : NPC
	{
		[Separator("# EO Properties")]
		public EOCoreShowcase[] CoreShowcases;

		private CoreTypes[] pickedCoreTypes;

		public override void AutoGetComponents()
		{
			CoreShowcases = GetComponentsInChildren<EOCoreShowcase>();
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			GlobalEvent<int>.Register(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffinityChanged);
			// The core-added arguments are ignored; any added core refreshes every showcase.
			GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffinityChanged);
			GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
		}

		protected override void OnPlayerCharacterSpawned()
		{
			base.OnPlayerCharacterSpawned();

			int affinity = GameApp.data.affinity.FindAffinity(NpcNames.EO);
			if (affinity > 0)
			{
				Unlock();
				Spawn();

				if (!GameApp.data.core.Contains(CoreAttackMethods.Weapon))
				{
					SpawnCoreShowcases(affinity);
				}
			}
		}

		protected void OnPlayerAffinityChanged(int npcTID)
		{
			if (npcTID == TID)
			{
				int affinity = GameApp.data.affinity.FindAffinity(NpcNames.EO);
				if (affinity > 0)
				{
					Unlock();
					Spawn();
					// A fresh pick here writes the prefs keys, so SpawnCoreShowcases then loads
					// these types rather than picking again.
					PickWeaponCoreType(affinity);

					if (!GameApp.data.core.Contains(CoreAttackMethods.Weapon))
					{
						SpawnCoreShowcases(affinity);
					}
				}
			}
		}

		protected void OnPlayerCoreAdded(int tid, int grade, int level)
		{
			OnOperateCoreShowcase();
		}

		public override bool CheckComplete()
		{
			return CheckCompleteTutorial() && CheckContainsWeaponCore();
		}

		public override bool TryTalkInCompleted()
		{
			return CheckContainsWeaponCore() && base.TryTalkInCompleted();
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

		/// <summary>
		/// Replaces the base talk check with lock, active and UseTalk tests, then always sets up
		/// the tutorial talk box.
		/// </summary>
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
				// The talk prompt stays up while the tutorial is unfinished.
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

		private bool CheckContainsWeaponCore()
		{
			if (GameApp.data.core.Contains(CoreAttackMethods.Weapon))
			{
				return true;
			}

			return false;
		}

		private void LoadEOCoreType(int affinity)
		{
			// The first key alone decides whether a saved pick exists. Keys 2 and 3 are read with
			// default 0 even if they were never written.
			string key = "CoreType1OfEOInJazzBar";
			if (GamePrefs.HasKey(key))
			{
				pickedCoreTypes = new CoreTypes[]
				{
					BitConvert.IntToEnum32<CoreTypes>(GamePrefs.GetInt("CoreType1OfEOInJazzBar", 0)),
					BitConvert.IntToEnum32<CoreTypes>(GamePrefs.GetInt("CoreType2OfEOInJazzBar", 0)),
					BitConvert.IntToEnum32<CoreTypes>(GamePrefs.GetInt("CoreType3OfEOInJazzBar", 0)),
				};
			}
			else
			{
				// 무작위로 무기 핵심 선택
				PickWeaponCoreType(affinity);
			}
		}

		private void PickWeaponCoreType(int affinity)
		{
			pickedCoreTypes = CoreEx.PickWeaponCoreTypes(affinity);

			// Saves the first affinity entries; affinity 2 writes CoreType1 and CoreType2 and
			// leaves CoreType3 as it was. pickedCoreTypes must hold at least affinity entries.
			for (int i = 0; i < affinity; i++)
			{
				string key = $"CoreType{i + 1}OfEOInJazzBar";
				int value = BitConvert.Enum32ToInt(pickedCoreTypes[i]);
				GamePrefs.SetInt(key, value);
				GamePrefs.AddLocalKey(key);
			}
		}

		private void SpawnCoreShowcases(int affinity)
		{
			LoadEOCoreType(affinity);

			// Each showcase whose CoreType equals any picked type other than None is unlocked and
			// spawned; the others stay untouched.
			for (int i = 0; i < CoreShowcases.Length; i++)
			{
				for (int j = 0; j < pickedCoreTypes.Length; j++)
				{
					if (pickedCoreTypes[j] != CoreTypes.None)
					{
						if (CoreShowcases[i].CoreType == pickedCoreTypes[j])
						{
							CoreShowcases[i].Unlock();
							CoreShowcases[i].Spawn();
						}
					}
				}
			}
		}

		private void OnOperateCoreShowcase()
		{
			for (int i = 0; i < CoreShowcases.Length; i++)
			{
				CoreShowcases[i].OnOperatedAnotherShowcase();
			}
		}
	}
}
