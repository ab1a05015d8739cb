/*
 * Django runs the jazz-bar gear shop. On player spawn, he loads a saved candidate gear list, or
 * picks and saves a new one. While his meeting is pending and affinity is positive, he shows an
 * exclamation with the gears off; otherwise Operate hands the candidates to the shop group and
 * activates them. Affinity changes for his TID repeat this choice. Closing the first talk operates
 * him, and a coroutine restores input and prompts at frame end.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
	public class Django : NPC
	{
		public ShopGearGroup LinkedShopGearGroup;

		private GearNames[] _gearCandidates;

		/// <summary>
		/// Set once gears are activated and never cleared in this class, so it hides the operate
		/// interaction from then on.
		/// </summary>
		private bool _isActivateGear;

		public override void AutoGetComponents()
		{
			LinkedShopGearGroup = base.GetComponentInChildren<ShopGearGroup>();
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();
			GlobalEvent<int>.Register(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffnityChanged);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();
			GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffnityChanged);
		}

		/// <summary>
		/// Calls Operate directly, so TryOperate's checks do not apply on this path.
		/// </summary>
		protected void OnPlayerAffnityChanged(int npcTID)
		{
			if (npcTID == TID)
			{
				if (TrySpawnExclamation())
				{
					DeactiveGears();
				}
				else
				{
					Operate();
				}
			}
		}

		protected override void OnPlayerCharacterSpawned()
		{
			base.OnPlayerCharacterSpawned();

			// Candidates must be loaded before Operate, which reads them in PickCandidateGears.
			LoadCandidateGears();

			if (TrySpawnExclamation())
			{
				DeactiveGears();
			}
			else
			{
				Operate();
			}
		}

		protected override void OpenTalkBoxImmediately()
		{
			base.OpenTalkBoxImmediately();

			DespawnInteraction();
			DespawnTalkInteraction();
		}

		protected override void OnCloseTalkbox()
		{
			if (!CheckCompleteTutorial())
			{
				// 상호작용
				Operate();
			}

			base.OnCloseTalkbox();

			DespawnExclamation();

			// Deferred to frame end so the base close has finished before input and prompts come
			// back.
			StartXCoroutine(ProcessClearTutorial());
		}

		public override bool TryOperate()
		{
			if (LinkedShopGearGroup != null)
			{
				if (!LinkedShopGearGroup.CheckSettingGears())
				{
					return false;
				}
			}
			else
			{
				return false;
			}

			// Without a candidate list there is nothing to place, so operating is refused.
			if (_gearCandidates == null)
			{
				return false;
			}

			return base.TryOperate();
		}

		public override void Operate()
		{
			base.Operate();

			PickCandidateGears();

			// 상점 기어 활성화
			ActivateGears();

			DespawnInteraction();

			CompleteTutorial(TutorialNames.OpenDialogDjangoGear);
			// Cleared at once so later affinity changes can run Operate again.
			isOperated = false;
		}

		private IEnumerator ProcessClearTutorial()
		{
			yield return new WaitForEndOfFrame();

			// 대사 완료 설정
			GameOption.UnlockCharacterInput();
			IsStartTalk = false;

			if (TrySpawnInteraction())
			{
				SpawnInteraction();
			}

			if (TrySpawnTalkInteraction())
			{
				SpawnTalkInteraction();
			}
		}

		private void LockGearsWithAffinity()
		{
			if (LinkedShopGearGroup != null)
			{
				LinkedShopGearGroup.LockGearsWithAffinity(Affinity);
			}
		}

		private void LoadCandidateGears()
		{
			// The saved list keeps the same gears across visits; a new pick happens only when
			// nothing is saved, and that pick is saved immediately.
			_gearCandidates = GameApp.data.gear.GetDjangoGearListInJazzBar();
			if (_gearCandidates == null)
			{
				_gearCandidates = LinkedShopGearGroup.PickCandidates();
				GameApp.data.gear.SetDjangoGearListInJazzBar(_gearCandidates);
			}
		}

		private void PickCandidateGears()
		{
			if (LinkedShopGearGroup != null && _gearCandidates != null)
			{
				LinkedShopGearGroup.SetCandidates(_gearCandidates);
			}
		}

		private void ActivateGears()
		{
			if (LinkedShopGearGroup != null)
			{
				LinkedShopGearGroup.SetupGears();
				LinkedShopGearGroup.ActivateGearsWithOutContains(Affinity);
				_isActivateGear = true;
			}
		}

		private void DeactiveGears()
		{
			if (LinkedShopGearGroup != null)
			{
				LinkedShopGearGroup.DeactiveGears();
			}
		}

		protected override bool TrySpawnExclamation()
		{
			// Affinity must already be above zero and the meeting tutorial unfinished.
			if (GameApp.data.affinity.FindAffinity(TID) > 0 &&
				!CheckCompleteTutorial(TutorialNames.MeetDjango))
			{
				return true;
			}

			return false;
		}

		public override bool TrySpawnInteraction()
		{
			if (!CheckCompleteTutorial())
			{
				return false;
			}

			return !_isActivateGear && base.TrySpawnInteraction();
		}
	}
}
