/*
 * Armstrong in the aircraft gates a stage teleport behind story conversations. When the player
 * spawns, CheckNotSpawnTeleport checks four tutorial checkpoints, and a pending one locks the
 * teleport and shows an exclamation. SetupTalkBox picks the conversation tutorial from the
 * previous stage name. When the talk box closes, every checkpoint whose stage is cleared is marked
 * done, and the teleport is then unlocked and spawned. The three checks run in the same order, and
 * their stage conditions differ slightly between methods.
 */
using UnityEngine;
using ObmeRix.UI;

namespace ObmeRix
{
	public class ArmstrongInAircraft : NPC
	{
		[Separator("# ArmstrongInAircraft Properties")]
		public StageTeleport LinkedStageTeleport;

		protected override void OnPlayerCharacterSpawned()
		{
			// A pending conversation holds the player here, so the teleport stays locked until the
			// talk box closes.
			if (CheckNotSpawnTeleport())
			{
				LockTeleport();
				SpawnExclamation();
			}
			else
			{
				SpawnTeleport();
			}
		}

		/// <summary>
		/// Returns true at the first checkpoint whose tutorial is unfinished, whose stage check
		/// passes and whose previous stage matches. It returns false only when no checkpoint
		/// qualifies.
		/// </summary>
		private bool CheckNotSpawnTeleport()
		{
			// 중간 보스 스테이지
			if (!CheckCompleteTutorial(TutorialNames.GetOffAircraft))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_01_MidBoss))
				{
					if (GameApp.data.stage.PrevStageName == StageNames.Stage_01_MidBoss)
					{
						return true;
					}
				}
			}

			// 챕터 2로 이동
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage200))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_01_Boss))
				{
					// This checkpoint tests a cleared Stage_01_Boss but a previous stage of
					// Stage_02_00, so the two stage names differ.
					if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_00)
					{
						return true;
					}
				}
			}

			// 챕터 2 중간 보스 스테이지
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage204))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_02_04))
				{
					if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_04)
					{
						return true;
					}
				}
			}

			// 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage212))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_02_Boss))
				{
					if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_Boss)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Only the first unfinished tutorial whose previous stage matches is chosen, so the order
		/// of the blocks decides which talk wins. If nothing matches, the talk runs with no
		/// tutorial.
		/// </summary>
		protected override bool SetupTalkBox(bool isCompleted)
		{
			UITalkBoxManager.Instance.SetNPC(NpcName);
			UITalkBoxManager.Instance.SetAffinity(Affinity);
			UITalkBoxManager.Instance.SetCompleted(isCompleted);

			// 중간 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.GetOffAircraft))
			{
				if (GameApp.data.stage.PrevStageName == StageNames.Stage_01_MidBoss)
				{
					UITalkBoxManager.Instance.SetTutorial(TutorialNames.GetOffAircraft);
					return UITalkBoxManager.Instance.Setup();
				}
			}

			// 챕터 2로 이동
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage200))
			{
				if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_00)
				{
					UITalkBoxManager.Instance.SetTutorial(TutorialNames.MeetArmstrongClearedStage200);
					return UITalkBoxManager.Instance.Setup();
				}
			}

			// 챕터 2 중간 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage204))
			{
				if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_04)
				{
					UITalkBoxManager.Instance.SetTutorial(TutorialNames.MeetArmstrongClearedStage204);
					return UITalkBoxManager.Instance.Setup();
				}
			}

			// 챕터 2 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage212))
			{
				if (GameApp.data.stage.PrevStageName == StageNames.Stage_02_Boss)
				{
					UITalkBoxManager.Instance.SetTutorial(TutorialNames.MeetArmstrongClearedStage212);
					return UITalkBoxManager.Instance.Setup();
				}
			}

			UITalkBoxManager.Instance.SetTutorial(TutorialNames.None);
			return UITalkBoxManager.Instance.Setup();
		}

		protected override void OnCloseTalkbox()
		{
			// The base close runs before the tutorials are completed.
			base.OnCloseTalkbox();

			// 중간 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.GetOffAircraft))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_01_MidBoss))
				{
					CompleteTutorial(TutorialNames.GetOffAircraft);
				}
			}

			// 챕터 2로 이동
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage200))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_02_00))
				{
					CompleteTutorial(TutorialNames.MeetArmstrongClearedStage200);
				}
			}

			// 챕터 2 중간 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage204))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_02_04))
				{
					CompleteTutorial(TutorialNames.MeetArmstrongClearedStage204);
				}
			}

			// 챕터 2 보스 스테이지 Clear
			if (!CheckCompleteTutorial(TutorialNames.MeetArmstrongClearedStage212))
			{
				if (GameApp.data.stage.CheckClearedStage(StageNames.Stage_02_Boss))
				{
					CompleteTutorial(TutorialNames.MeetArmstrongClearedStage212);
				}
			}

			DespawnExclamation();
			DespawnTalkInteraction();

			// The teleport is opened whenever the talk box closes, whichever conversation was
			// shown.
			UnlockTeleport();
			SpawnTeleport();
		}

		/// <summary>
		/// Lock, Unlock and Spawn do nothing when no teleport is linked.
		/// </summary>
		private void LockTeleport()
		{
			if (LinkedStageTeleport != null)
			{
				LinkedStageTeleport.Lock();
			}
		}

		private void UnlockTeleport()
		{
			if (LinkedStageTeleport != null)
			{
				LinkedStageTeleport.Unlock();
			}
		}

		private void SpawnTeleport()
		{
			if (LinkedStageTeleport != null)
			{
				LinkedStageTeleport.Spawn();
			}
		}
	}
}
