/*
 * Spawns the player character from a prefab chosen by the current character and weapon, and
 * respawns it on resurrection or on a character or weapon change. StartSpawn waits SpawnDelayTime,
 * then spawns only if CharacterManager has no player character. DoSpawn places, flips and
 * registers the prefab, and one frame later OnSpawnCharacter plays the spawn animation, handles
 * vitals or resurrection buff cleanup and easy mode, and broadcasts PLAYER_CHARACTER_SPAWNED. The
 * resurrection flag, the saved resurrection position and SpawnAnimation are shared between the
 * event handler and the spawn steps. The spawner's own x scale carries the facing from a despawn
 * to the next spawn.
 */
using UnityEngine;

namespace ObmeRix
{
	public class PlayerCharacterSpawner : XBehaviour, ICharacterSpawner
	{
		/// <summary>
		/// Reads the globally registered player rather than the spawnedCharacter field, so it
		/// reflects whatever CharacterManager currently holds, including a character spawned
		/// elsewhere.
		/// </summary>
		public Character SpawnedCharacter
		{
			get
			{
				return CharacterManager.playerCharacter;
			}
		}

		public bool NotUseWeaponPrefeb;
		public WeaponNames CustomWeaponName;
		public PlayerAnimatorTriggers SpawnAnimation;
		public PlayerAnimatorTriggers CustomAnimation;
		public float SpawnDelayTime;
		public bool UseFollowPosition;
		public Transform FollowPoint;
		public float MinDistanceToOwner;
		public XEvent OnFollowCompletedCallback;
		public XEvent OnDiedCallback;

		/// <summary>
		/// Seconds between a resurrection event and the respawn.
		/// </summary>
		private const float RESURRECTION_DELAY_TIME = 0.1f;
		/// <summary>
		/// Where the dead character stood. A nonzero value overrides the spawner's own position in
		/// GetSpawnPosition and is cleared once the resurrection data reports it executed.
		/// </summary>
		private Vector3 resurrectionPosition;
		/// <summary>
		/// Set by the resurrection handler and read after the one-frame delay in OnSpawnCharacter,
		/// where it picks the vitals path and is then cleared.
		/// </summary>
		private bool _isResurrection;
		public bool IsDevelopment;
		private PlayerCharacter spawnedCharacter;

		protected override void OnStart()
		{
			base.OnStart();

			_isResurrection = false;

			// Outside development mode nothing spawns here; spawning waits for an outside
			// StartSpawn call or a resurrection event.
			if (IsDevelopment)
			{
				StartSpawn();
			}
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();

			GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
			GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_RESURRECTION, OnPlayerCharacterResurrection);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

			GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_DIED, OnPlayerCharacterDied);
			GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_RESURRECTION, OnPlayerCharacterResurrection);
		}

		private void OnPlayerCharacterDied()
		{
			if (OnDiedCallback != null)
			{
				OnDiedCallback.Invoke();
			}
		}

		private void OnPlayerCharacterResurrection()
		{
			// The position must be captured now, before the old character is replaced.
			// SpawnAnimation is switched to Spawn for good, so later spawns from this spawner also
			// use it.
			resurrectionPosition = SpawnedCharacter.position;
			SpawnAnimation = PlayerAnimatorTriggers.Spawn;
			_isResurrection = true;

			CoroutineNextTimer(RESURRECTION_DELAY_TIME, StartSpawn);
		}

		/// <summary>
		/// Refuses only when a player character is already registered, which keeps StartSpawn from
		/// creating a second one.
		/// </summary>
		public bool TrySpawn()
		{
			if (SpawnedCharacter != null)
			{
				return false;
			}

			return true;
		}

		public void StartSpawn()
		{
			StartXCoroutine(ProcessSpawn(SpawnDelayTime));
		}

		private System.Collections.IEnumerator ProcessSpawn(float delayTime)
		{
			// A zero delay skips the wait, so the spawn happens as soon as the coroutine starts.
			if (ValueTypeEx.IsZero(SpawnDelayTime) == false)
			{
				yield return new WaitForSeconds(delayTime);
			}

			if (TrySpawn())
			{
				DoSpawn();
			}
		}

		/// <summary>
		/// Public and unguarded: the character-change methods call it directly after despawning,
		/// bypassing TrySpawn. Both failure paths log and return before anything is registered.
		/// </summary>
		public void DoSpawn()
		{
			CharacterNames characterName = GameApp.data.character.CurrentCharacterName;
			string prefabName = GetPrefabName(characterName);
			if (string.IsNullOrEmpty(prefabName))
			{
				Log.Error("플레이어 캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}", characterName.ToLogString());
				return;
			}

			Vector2 spawnPosition = GetSpawnPosition();
			spawnedCharacter = ResourcesManager.SpawnPrefab<PlayerCharacter>(prefabName, spawnPosition);
			if (spawnedCharacter == null)
			{
				Log.Error("플레이어 캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}", characterName.ToLogString());
				return;
			}

			// The facing comes from the sign of the spawner's own x scale, which SetFlip writes
			// before a character change.
			bool facingRight = GetSpawnFacingRight();
			spawnedCharacter.ForceSetFlip(facingRight);
			CharacterManager.SetPlayerCharacter(spawnedCharacter);

			// The remaining setup is deferred one frame, after the new character has been
			// registered.
			CoroutineNextFrame(OnSpawnCharacter);
		}

		private void OnSpawnCharacter()
		{
			if (spawnedCharacter == null)
			{
				return;
			}

			// StartCharacterImmunityOnSpawn must run before the flag is cleared below, since it
			// only schedules invulnerability while _isResurrection is still true.
			PlaySpawnAnimation(spawnedCharacter);
			ResetResurrectionPosition();
			StartCharacterImmunityOnSpawn();

			// A fresh spawn saves or restores vitals; a resurrection instead strips the buffs
			// marked for removal on resurrection.
			if (_isResurrection == false)
			{
				spawnedCharacter.MyVital.SaveOrLoad();
			}
			else
			{
				spawnedCharacter.buffSystem.RemoveOnResurrection();
			}

			_isResurrection = false;

			ApplyEasyMode(spawnedCharacter);

			// Monster-owned StackEntity instances listen for this and recompute their limits from
			// the new player's stats.
			GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SPAWNED);
		}

		private void ApplyEasyMode(PlayerCharacter spawnedCharacter)
		{
			if (GameApp.data.setting.EasyMode && spawnedCharacter.buffSystem != null)
			{
				spawnedCharacter.buffSystem.Insert(BuffNames.EasyMode);
			}
		}

		/// <summary>
		/// Clears the saved position only when TryExecute succeeds; otherwise the next spawn still
		/// uses it.
		/// </summary>
		private void ResetResurrectionPosition()
		{
			if (GameApp.data.resurrection.TryExecute())
			{
				resurrectionPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Only in-game stages grant the invulnerability buff, and only on resurrection. The insert
		/// is scheduled through CoroutineNextFrame with a count of 2, reads SpawnedCharacter at
		/// that time, and is skipped if none is registered.
		/// </summary>
		private void StartCharacterImmunityOnSpawn()
		{
			var stageAsset = Data.AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
			if (stageAsset != null)
			{
				if (stageAsset.CheckStageType(StageTypes.IngameStage) && _isResurrection)
				{
					CoroutineNextFrame(InsertRessurectionInvulnerability, 2);
				}
			}
		}

		private void InsertRessurectionInvulnerability()
		{
			if (SpawnedCharacter != null)
			{
				SpawnedCharacter.buffSystem.Insert(BuffNames.ResurrectionInvulnerability);
			}
		}

		private void PlaySpawnAnimation(PlayerCharacter spawnedCharacter)
		{
			if (spawnedCharacter == null)
			{
				return;
			}

			if (spawnedCharacter.characterAnimator == null)
			{
				return;
			}

			// The Equip trigger set by ChangePlayerCharacterWithWeapon falls to the default
			// branch. That branch plays the animation named by the enum value, here "Equip", and
			// resets the renderer to the unarmed idle pose.
			switch (SpawnAnimation)
			{
				case PlayerAnimatorTriggers.None:
				case PlayerAnimatorTriggers.Idle:
					spawnedCharacter.characterAnimator.AnimationIdle();
					spawnedCharacter.characterRenderer.ResetNoWeapon(PlayerWeaponAction.Idle);
					break;
				case PlayerAnimatorTriggers.Spawn:
					spawnedCharacter.characterAnimator.AnimationSpawn();
					break;
				case PlayerAnimatorTriggers.WakeUp:
					spawnedCharacter.characterAnimator.AnimationWakeUp();
					break;
				default:
					spawnedCharacter.characterAnimator.PlayAnimation(SpawnAnimation.ToString());
					spawnedCharacter.characterRenderer.ResetNoWeapon(PlayerWeaponAction.Idle);
					break;
			}
		}

		/// <summary>
		/// With weapon prefabs the name is "&lt;character&gt;_&lt;weapon&gt;". If the current
		/// weapon is not in the character's weapon list, the character's first weapon is added and
		/// made current, and the name uses that newly set weapon. This changes weapon data as a
		/// side effect.
		/// </summary>
		private string GetPrefabName(CharacterNames characterName)
		{
			if (NotUseWeaponPrefeb == true)
			{
				return characterName.ToString();
			}

			var characterData = Data.JsonDataManager.FindCharacterDataClone(characterName);

			int count = characterData.Weapons.Length;
			for (var i = 0; i < count; i++)
			{
				var weapon = characterData.Weapons[i];
				if (weapon == GameApp.data.weapon.CurrentWeaponName)
				{
					return string.Format("{0}_{1}", characterName.ToString(), GameApp.data.weapon.CurrentWeaponName);
				}
			}

			GameApp.data.weapon.AddCharacterFirstWeapon(characterName);
			GameApp.data.weapon.SetWeaponAsFirstWeaponOfCharacter(characterName);
			return string.Format("{0}_{1}", characterName.ToString(), GameApp.data.weapon.CurrentWeaponName);
		}

		/// <summary>
		/// A zero scale counts as facing left.
		/// </summary>
		private bool GetSpawnFacingRight()
		{
			if (localScale.x > 0f)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A saved position of exactly zero is treated as none and falls back to the spawner's
		/// position. The z component is dropped in the Vector2 result.
		/// </summary>
		private Vector2 GetSpawnPosition()
		{
			if (VectorEx.IsZero(resurrectionPosition) == false)
			{
				return resurrectionPosition;
			}

			return position;
		}

		public void SetPosition(Vector3 newPosition)
		{
			position = newPosition;
		}

		public void SetPositionWithSpawnedCharacter()
		{
			position = SpawnedCharacter.position;
		}

		/// <summary>
		/// Keeps the spawner at its current position, so the replacement appears there or at a
		/// saved resurrection position, not where the old character stood. The respawn runs one
		/// physics step later.
		/// </summary>
		public void ChangePlayerCharacter()
		{
			SetFlip(SpawnedCharacter.FacingRight);
			SpawnedCharacter.ForceDespawn();

			CoroutineNextTimer(Time.fixedDeltaTime, DoSpawn);
		}

		/// <summary>
		/// Moves the spawner to the old character first so the replacement appears in place. It
		/// also sets the Equip animation, which then stays for later spawns.
		/// </summary>
		public void ChangePlayerCharacterWithWeapon()
		{
			position = SpawnedCharacter.position;
			SetFlip(SpawnedCharacter.FacingRight);
			SpawnedCharacter.ForceDespawn();

			CustomWeaponName = GameApp.data.weapon.CurrentWeaponName;
			SpawnAnimation = PlayerAnimatorTriggers.Equip;
			CoroutineNextTimer(Time.fixedDeltaTime, DoSpawn);
		}

		// 기본/임의 위치로 이동하기
		public void FollowOnce()
		{
			if (SpawnedCharacter == null)
			{
				return;
			}

			// With UseFollowPosition the target is a one-time snapshot of FollowPoint's position;
			// otherwise the transform itself is handed to the controller. Without a FollowPoint
			// the call does nothing.
			if (FollowPoint != null)
			{
				if (UseFollowPosition)
				{
					SpawnedCharacter.physicsController.UseOnceFollowing = true;
					SpawnedCharacter.physicsController.SetTargetToFollow(FollowPoint.position);
				}
				else
				{
					SpawnedCharacter.physicsController.UseFollowing = true;
					SpawnedCharacter.physicsController.SetTargetToFollow(FollowPoint);
				}

				SpawnedCharacter.physicsController.MinDistanceToOwner = MinDistanceToOwner;
				SpawnedCharacter.physicsController.SetFollowCompletedEvent(OnFollowCompleted);

				// Faces right when the follow point lies to the right of the character.
				SpawnedCharacter.ForceSetFlip(SpawnedCharacter.position.x < FollowPoint.position.x);
			}
		}

		private void OnFollowCompleted()
		{
			if (OnFollowCompletedCallback != null)
			{
				OnFollowCompletedCallback.Invoke();
			}
		}

		/// <summary>
		/// Writes only the sign of x into the spawner's scale, keeping its magnitude and y;
		/// GetSpawnFacingRight reads it back.
		/// </summary>
		private void SetFlip(bool facingRight)
		{
			if (facingRight)
			{
				localScale = new Vector3(Mathf.Abs(localScale.x), localScale.y);
			}
			else
			{
				localScale = new Vector3(-Mathf.Abs(localScale.x), localScale.y);
			}
		}
	}
}
