/*
 * Spawns a single character for a stage encounter and marks itself completed when that character
 * dies, notifying an optional group listener. StartSpawn waits SpawnDelayTime and then prefers an
 * elite from EliteMonsters when the current stage has the EliteInstructor risk trait; otherwise it
 * takes a random entry from Monsters. If neither can spawn, it completes at once. After the prefab
 * is placed and flipped, OnSpawnCharacter runs a frame later to hook the death callback,
 * optionally send the character toward FollowPoint, and play the spawn animation. _isCompleted and
 * _spawnedCharacter together block any further spawn.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class CharacterSpawnerInStage : XBehaviour, ICharacterSpawner
    {
        public CharacterNames[] Monsters;
        public CharacterNames[] EliteMonsters;
        public string MonstersString;

        public float SpawnDelayTime;

        public Vector2 RandomSpawnAreaSize;

        public bool UseFollowOnSpawn;
        public Transform FollowPoint;

        /// <summary>
        /// When set, the character follows a one-time snapshot of FollowPoint's position. Otherwise
        /// it keeps following the FollowPoint transform.
        /// </summary>
        public bool UseFollowPosition;

        public float MinDistanceToOwner;
        public XEvent OnFollowCompletedCallback;

        public bool BlockSpawnVFX;

        #region Members

        /// <summary>
        /// Listener set through RegisterOnDieCharacterEvent and fired by Complete.
        /// </summary>
        private XEvent _OnDiedCallbackInGroup;

        [SerializeField]
        private Character _spawnedCharacter;
        public Character SpawnedCharacter => _spawnedCharacter;

        /// <summary>
        /// Once true, both TrySpawn and TryEliteSpawn refuse. Nothing in this class sets it back to
        /// false.
        /// </summary>
        [SerializeField]
        private bool _isCompleted;

        #endregion Members

        #region SerializeField Methods

        public override void AutoSetting()
        {
            // Fills MonstersString with the first monster's name only when it is empty, so a value
            // already entered is kept.
            if (string.IsNullOrEmpty(MonstersString) && Monsters != null && Monsters.Length > 0)
            {
                MonstersString = Monsters[0].ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        #endregion SerializeField Methods

        public void StartSpawn()
        {
            StartXCoroutine(ProcessSpawn(SpawnDelayTime));
        }

        private const string _kSpawnVFXName = "fx_monster_spawnpoint";
        private const float _kSpawnDelayRatioOnDurationVFX = 0.7f;

        /// <summary>
        /// The delay runs before the spawn checks, and the checks are evaluated once, after it.
        /// </summary>
        private IEnumerator ProcessSpawn(float delayTime)
        {
            if (!ValueTypeEx.IsZero(delayTime))
            {
                yield return new WaitForSeconds(delayTime);
            }

            float vfxDelayTime = 0.0f;

            // The elite path ends the coroutine after DoEliteSpawn, so no regular monster spawns
            // alongside it. If the elite check fails, control falls through to the regular check.
            if (TryEliteSpawn())
            {
                vfxDelayTime = SpawnVFX();
                if (!ValueTypeEx.IsZero(vfxDelayTime))
                {
                    yield return new WaitForSeconds(vfxDelayTime);
                }

                DoEliteSpawn();
                yield break;
            }
            if (TrySpawn())
            {
                vfxDelayTime = SpawnVFX();
                if (!ValueTypeEx.IsZero(vfxDelayTime))
                {
                    yield return new WaitForSeconds(vfxDelayTime);
                }

                DoSpawn();
            }
            else
            {
                // With nothing to spawn (empty lists, already completed, or a character still
                // held), the spawner completes immediately, which fires the group listener.
                Complete();
            }
        }

        /// <summary>
        /// Returns true only when Monsters is non-empty, the spawner has not completed, and it
        /// holds no spawned character.
        /// </summary>
        public bool TrySpawn()
        {
            if (Monsters == null)
            {
                return false;
            }

            if (Monsters.Length == 0)
            {
                return false;
            }

            if (_isCompleted)
            {
                return false;
            }

            if (_spawnedCharacter != null)
            {
                return false;
            }

            return true;
        }

        public void DoSpawn()
        {
            CharacterNames spawnCharacterName = PickSpawnCharacterName();
            string spawnName = spawnCharacterName.ToString();
            // A failed load is only logged. This method neither retries nor calls Complete.
            if (!string.IsNullOrEmpty(spawnName))
            {
                _spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(spawnName, position);
                if (_spawnedCharacter != null)
                {
                    SetSpawnPosition();

                    bool isFacingRight = GetSpawnFacingRight();
                    _spawnedCharacter.ForceSetFlip(isFacingRight);

                    CoroutineNextFrame(OnSpawnCharacter);
                }
                else
                {
                    Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}",
                        LogStringEx.ToLogString(spawnCharacterName));
                }
            }
            else
            {
                Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}",
                    LogStringEx.ToLogString(spawnCharacterName));
            }
        }

        /// <summary>
        /// Same checks as TrySpawn, applied to EliteMonsters, plus the current stage must carry the
        /// EliteInstructor risk trait.
        /// </summary>
        public bool TryEliteSpawn()
        {
            if (EliteMonsters == null)
            {
                return false;
            }

            if (EliteMonsters.Length == 0)
            {
                return false;
            }

            if (_isCompleted)
            {
                return false;
            }

            if (_spawnedCharacter != null)
            {
                return false;
            }

            var stage = GameApp.data.stage;
            return stage.ContaisRiskTrait(RiskTraitNames.EliteInstructor);
        }

        public void DoEliteSpawn()
        {
            int spawnIndex = RandomEx.Range(0, EliteMonsters.Length);
            CharacterNames spawnCharacterName = EliteMonsters[spawnIndex];
            string spawnName = spawnCharacterName.ToString();
            if (!string.IsNullOrEmpty(spawnName))
            {
                _spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(spawnName, position);
                if (_spawnedCharacter != null)
                {
                    SetSpawnPosition();
                    bool isFacingRight = GetSpawnFacingRight();
                    _spawnedCharacter.ForceSetFlip(isFacingRight);

                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter();
                    });
                }
                else
                {
                    Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}",
                        LogStringEx.ToLogString(spawnCharacterName));
                }
            }
            else
            {
                Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}",
                    LogStringEx.ToLogString(spawnCharacterName));
            }
        }

        private CharacterNames PickSpawnCharacterName()
        {
            int spawnIndex = RandomEx.Range(0, Monsters.Length);
            return Monsters[spawnIndex];
        }

        private void OnSpawnCharacter()
        {
            RegisterDieCallback();

            // The follow setup runs between hooking the death callback and starting the spawn
            // animation.
            if (UseFollowOnSpawn)
            {
                Follow();
            }

            PlaySpawnAnimation();
        }

        private void RegisterDieCallback()
        {
            if (_spawnedCharacter != null)
            {
                _spawnedCharacter.RegisterDieCallback(OnMonsterCharacterDied);
            }
            else
            {
                Log.Error("스테이지 내 몬스터 사망 콜백을 설정하지 못하였습니다. 몬스터가 등록되어있지 않습니다. path: {0}",
                    gameObject.name);
            }
        }

        private void PlaySpawnAnimation()
        {
            if (_spawnedCharacter == null)
            {
                return;
            }

            if (_spawnedCharacter.characterAnimator == null)
            {
                return;
            }

            // Only the spawn animation is started. The battle-ready state is not touched here.
            _spawnedCharacter.characterAnimator.AnimationSpawn();
        }

        /// <summary>
        /// Deaths are matched by SID, not by object reference. The held character is not cleared,
        /// so with _isCompleted set this spawner stays finished and never respawns.
        /// </summary>
        protected void OnMonsterCharacterDied(Character diedCharacter)
        {
            if (_spawnedCharacter == null)
            {
                return;
            }

            if (_spawnedCharacter.SID != diedCharacter.SID)
            {
                return;
            }

            Complete();
        }

        /// <summary>
        /// Needs FollowPoint. Without it no follow is set up, even when UseFollowOnSpawn is on.
        /// </summary>
        private void Follow()
        {
            if (_spawnedCharacter == null)
            {
                return;
            }

            if (FollowPoint != null)
            {
                if (UseFollowPosition)
                {
                    _spawnedCharacter.physicsController.UseOnceFollowing = true;
                    _spawnedCharacter.physicsController.SetTargetToFollow(FollowPoint.position);
                }
                else
                {
                    _spawnedCharacter.physicsController.UseFollowing = true;
                    _spawnedCharacter.physicsController.SetTargetToFollow(FollowPoint);
                }

                // The minimum distance and the completion event are set for both follow modes.
                _spawnedCharacter.physicsController.MinDistanceToOwner = MinDistanceToOwner;
                _spawnedCharacter.physicsController.SetFollowCompletedEvent(OnFollowCompleted);

                // True when the character is left of FollowPoint. It is passed as the facing-right
                // flag, so the character turns toward the point.
                bool isLeftSide = _spawnedCharacter.position.x < FollowPoint.position.x;
                _spawnedCharacter.ForceSetFlip(isLeftSide);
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
        /// Each call replaces the group event with a new one holding only this callback, so an
        /// earlier registration stops being notified.
        /// </summary>
        public void RegisterOnDieCharacterEvent(UnityAction callback)
        {
            _OnDiedCallbackInGroup = new XEvent();
            _OnDiedCallbackInGroup.AddListener(callback);
        }

        private bool GetSpawnFacingRight()
        {
            return localScale.x > 0.0f;
        }

        private void SetSpawnPosition()
        {
            if (VectorEx.IsZero(RandomSpawnAreaSize))
            {
                _spawnedCharacter.position = position.GetSpawnPosition(_spawnedCharacter.boxCollider2D);
            }
            else
            {
                _spawnedCharacter.position = position.GetSpawnPosition(RandomSpawnAreaSize, _spawnedCharacter.boxCollider2D);
            }
        }

        public bool CheckCompleted()
        {
            return _isCompleted;
        }

        /// <summary>
        /// Sets the completed flag before invoking the group listener, so a listener that calls
        /// CheckCompleted already sees true.
        /// </summary>
        public void Complete()
        {
            _isCompleted = true;

            if (_OnDiedCallbackInGroup != null)
            {
                _OnDiedCallbackInGroup.Invoke();
            }
        }

        /// <summary>
        /// Returns 0 without spawning the effect when BlockSpawnVFX is set. It also returns 0 when
        /// the effect cannot be spawned or its Duration is not positive; otherwise it returns 0.7
        /// of Duration, so 1.5 seconds gives 1.05.
        /// </summary>
        private float SpawnVFX()
        {
            if (BlockSpawnVFX)
            {
                return 0.0f;
            }

            if (string.IsNullOrEmpty(_kSpawnVFXName))
            {
                return 0.0f;
            }

            var vfxComponent = ResourcesManager.SpawnPrefab<AutoDespawn>(_kSpawnVFXName, position);
            if (vfxComponent == null)
            {
                return 0.0f;
            }

            if (vfxComponent.Duration <= 0.0f)
            {
                return 0.0f;
            }

            return _kSpawnDelayRatioOnDurationVFX * vfxComponent.Duration;
        }
    }
}
