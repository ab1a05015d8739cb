/*
 * Describes one letter-box cinematic: its timings, bar heights, HUD link and start and end
 * callbacks. Static factories build preset kinds of cinematic. ProceeCinematics runs one: it sets
 * the start height, waits out the delay, calls the start callback, tweens to the target height,
 * holds, tweens to the end height, calls the end callback and finally clears PlayingCoroutine.
 * Camera2DCinematicsPro starts that coroutine and hooks its own handler into the end callback.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.ProCamera
{
	[System.Serializable]
	public class CinematicInfo
	{
		#region Enums

		public enum CinematicTypes
		{
			Custom = 0,

			Appear,
			Disappear,

			StartStage,
			SpawnPlayer,
			SpawnBoss,

			Reward,
			DieMidBoss,
			DieBoss,
		}

		#endregion // Enums

		#region Constants

		/// <summary>
		/// Bar height that most presets use as their target.
		/// </summary>
		private const float CINEMATIC_HEIGHT = 180f;

		#endregion // Constants

		/// <summary>
		/// Set by each factory; ProceeCinematics does not read it.
		/// </summary>
		public CinematicTypes Type;

		public float DelayTime; // 대기 시간 (ProceeCinematic 시작하고 대기 시간 이후 연출 가능)
		public float TweenDuration; // 연출 자연스러운 트윈 시간
		public float CinematicDuration; // 연출 유지 시간

		/// <summary>
		/// Amounts left unset are 0, so the bars start or finish closed unless a factory sets them.
		/// </summary>
		public float StartAmount; // 시작시 연출 양
		public float TargetAmount; // 목표 연출 양
		public float EndAmount; // 연출 종료시 연출 양

		// HUD 연결
		public bool IsLinkedHUD; // HUD 를 숨기거나 드러내야 하는지?
		/// <summary>
		/// Read by Camera2DCinematicsPro only when IsLinkedHUD is true; a value of Disappear keeps
		/// the HUD hidden at the end.
		/// </summary>
		public HUDCanvas.AppearTypes AppearType;

		// 연출 시작, 종료 알림 이벤트
		public UnityAction OnStartCallback;
		/// <summary>
		/// The factories assign callbacks with =, and callers append more with +=.
		/// </summary>
		public UnityAction OnEndCallback;

		// 진행 중인 코루틴
		public Coroutine PlayingCoroutine; 

		/// <summary>
		/// No delay: bars open from 0 to 180 in 0.5 s, hold 0.5 s, then tween to an end height of
		/// 180, so they stay in place; input is locked for about 1.5 s.
		/// </summary>
		public static CinematicInfo EnterStageCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.Custom;
			cinematic.TweenDuration = 0.5f;
			cinematic.CinematicDuration = 0.5f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.EndAmount = CINEMATIC_HEIGHT;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// Same shape as EnterStageCinematic, but with no end callback, so input stays locked; with
		/// IsLinkedHUD false, its AppearType does not affect the HUD.
		/// </summary>
		public static CinematicInfo AppearCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.Appear;
			cinematic.AppearType = HUDCanvas.AppearTypes.Disappear;
			cinematic.TweenDuration = 0.5f;
			cinematic.CinematicDuration = 0.5f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.EndAmount = CINEMATIC_HEIGHT;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = null;
			return cinematic;
		}

		/// <summary>
		/// Starts at 180 and closes to the unset target of 0 in 0.25 s, holds, then tweens to 0
		/// again; it unlocks input at the end and has no start callback.
		/// </summary>
		public static CinematicInfo DisappearCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.Disappear;
			cinematic.AppearType = HUDCanvas.AppearTypes.Appear;
			cinematic.TweenDuration = 0.25f;
			cinematic.CinematicDuration = 0.5f;
			cinematic.StartAmount = CINEMATIC_HEIGHT;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// Waits 2 s, opens from 0 to 180 in 2 s, holds 2 s and closes in 2 s, about 8 s in total,
		/// with the HUD hidden throughout.
		/// </summary>
		public static CinematicInfo StartStageCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.StartStage;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.DelayTime = 2f;
			cinematic.TweenDuration = 2f;
			cinematic.CinematicDuration = 2f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.IsLinkedHUD = true;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// Starts at half the screen height, for example 540 on a 1080-pixel screen; after 1 s it
		/// shrinks to 180 over 2 s, holds 2 s, then closes to 0 over 2 s.
		/// </summary>
		public static CinematicInfo SpawnPlayerCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.SpawnPlayer;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.DelayTime = 1f;
			cinematic.TweenDuration = 2f;
			cinematic.CinematicDuration = 2f;
			cinematic.StartAmount = Screen.height * 0.5f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.IsLinkedHUD = true;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// Shorter boss version: 1 s delay, 1 s open, 1 s hold, 1 s close, about 4 s in total.
		/// </summary>
		public static CinematicInfo SpawnBossCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.SpawnBoss;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.DelayTime = 1f;
			cinematic.TweenDuration = 1f;
			cinematic.CinematicDuration = 1f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.IsLinkedHUD = true;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// Same timing as StartStageCinematic; XMainCamera.PlayRewardCinematic appends its own
		/// camera callbacks to it.
		/// </summary>
		public static CinematicInfo RewardCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.Reward;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.DelayTime = 2f;
			cinematic.TweenDuration = 2f;
			cinematic.CinematicDuration = 2f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.IsLinkedHUD = true;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// No delay and no HUD link: 2 s open, 2.6 s hold, 2 s close, about 6.6 s in total.
		/// </summary>
		public static CinematicInfo DieMidBossCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.DieMidBoss;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.TweenDuration = 2f;
			cinematic.CinematicDuration = 2.6f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		public static CinematicInfo DieBossCinematic()
		{
			CinematicInfo cinematic = new CinematicInfo();
			cinematic.Type = CinematicTypes.DieBoss;
			cinematic.AppearType = HUDCanvas.AppearTypes.AppearAndDisappear;
			cinematic.TweenDuration = 2f;
			cinematic.CinematicDuration = 2.6f;
			cinematic.TargetAmount = CINEMATIC_HEIGHT;
			cinematic.OnStartCallback = GameOption.LockCharacterInput;
			cinematic.OnEndCallback = GameOption.UnlockCharacterInput;
			return cinematic;
		}

		/// <summary>
		/// The letter box is passed in rather than stored, so the same info can run on any letter
		/// box.
		/// </summary>
		public IEnumerator ProceeCinematics(UICinematicsLetterBox letterBox)
		{
			letterBox.SetHeight(StartAmount);

			// A zero delay skips the wait entirely, so the start callback runs in the same frame.
			if (!Mathf.Approximately(0, DelayTime))
			{
				// 시간 대기.
				yield return new WaitForSeconds(DelayTime);
			}

			// The start callback runs only after the delay, so input stays unlocked during it.
			CallStartCallback();
			// Ends any tween still moving before starting the new one, so two tweens do not drive
			// the height at once.
			letterBox.EndMove();
			letterBox.StartMove(TargetAmount, TweenDuration);

			// 트윈 연출 시간.
			if (!Mathf.Approximately(0f, TweenDuration))
			{
				yield return new WaitForSeconds(TweenDuration);
			}

			// 연출 유지.
			if (!Mathf.Approximately(0f, CinematicDuration))
			{
				yield return new WaitForSeconds(CinematicDuration);
			}

			letterBox.EndMove();
			// The closing tween reuses TweenDuration; there is no separate closing time.
			letterBox.StartMove(EndAmount, TweenDuration);

			// 트윈 연출 시간.
			if (!Mathf.Approximately(0f, TweenDuration))
			{
				yield return new WaitForSeconds(TweenDuration);
			}

			// Camera2DCinematicsPro's end handler runs inside this call and clears its current
			// cinematic before PlayingCoroutine is nulled.
			CallEndCallback();

			PlayingCoroutine = null;
		}

		private void CallStartCallback()
		{
			if (OnStartCallback != null)
			{
				OnStartCallback();
			}
		}

		private void CallEndCallback()
		{
			if (OnEndCallback != null)
			{
				OnEndCallback();
			}
		}
	}
}
