/*
 * Manages the targets of the ProCamera2D on the same object. It follows the player when a
 * player-spawned global event arrives and drops every target on despawn. OnInit must run before
 * any other method, because each method uses the cached ProCamera2D component.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.ProCamera
{
	public class CameraFollowPro : XBehaviour
	{
		protected ProCamera2D m_proCamera2D;


		protected override void OnInit()
		{
			base.OnInit();

			m_proCamera2D = GetComponent<ProCamera2D>();
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			// Handlers are added in RegisterGlobalEvent and removed in UnregisterGlobalEvent, so
			// the base class controls when spawn events are heard.
			GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
			GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, OnPlayerCharacterDespawned);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
			GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, OnPlayerCharacterDespawned);
		}

		private void OnPlayerCharacterSpawned()
		{
			PlayerFollow();
		}

		private void OnPlayerCharacterDespawned()
		{
			Unfollow();
		}

		public void PlayerFollow()
		{
			StageAsset stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
			// Player following happens only when the current stage's asset exists and enables it;
			// otherwise the existing targets are left unchanged.
			if (stageAsset != null && stageAsset.Data.UseCameraPlayerFollow)
			{
				// All targets are cleared first, with no transition, so the player becomes the
				// only target.
				m_proCamera2D.RemoveAllCameraTargets(0.0f);

				if (CharacterManager.playerCharacter != null)
				{
					// Full horizontal and vertical influence, no transition time and no offset.
					m_proCamera2D.AddCameraTarget(CharacterManager.playerCharacter.transform, 1f, 1f, 0f, Vector2.zero);
				}
			}
		}

		public void Follow(Transform target)
		{
			// Adds a target without removing others, so the camera frames every target it holds.
			m_proCamera2D.AddCameraTarget(target, 1f, 1f, 0f, Vector2.zero);
		}

		public void Unfollow()
		{
			m_proCamera2D.RemoveAllCameraTargets(0.0f);
		}

		public void Unfollow(Transform target)
		{
			m_proCamera2D.RemoveCameraTarget(target, 0.0f);
		}
	}
}
