/*
 * Spawns at most one monster for a room slot and tracks whether that slot has been spawned and
 * completed. StartSpawn waits SpawnDelayTime, then prefers an elite over a regular monster. Before
 * the character appears it may show a spawn effect and wait for part of that effect's duration.
 * One frame after spawning, it hooks the character's death, optionally sends it toward
 * FollowPoint, and plays its spawn animation. A death marks the slot complete and raises
 * OnDiedCallbackInGroup; CheckCompleted reports done only when a character was spawned and the
 * slot is complete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class CharacterSpawnerInRoom : XBehaviour, ICharacterSpawner
    {
        public CharacterNames[] Monsters;
        public CharacterNames[] EliteMonsters;
        public bool NotUseSpawnVFX;
        public float SpawnDelayTime;
        public Vector2 RandomSpawnAreaSize;
        public bool UseFollowOnSpawn;
        public Transform FollowPoint;
        public bool UseFollowPosition;
        public float MinDistanceToOwner;

        public XEvent OnFollowCompletedCallback;
        public XEvent OnDiedCallbackInGroup;

        /// <summary>
        /// The one character this slot owns; while it is set, both TrySpawn and TryEliteSpawn
        /// refuse.
        /// </summary>
        [SerializeField]
        private Character _spawnedCharacter;

        /// <summary>
        /// Set as soon as a prefab spawns, before the deferred setup runs.
        /// </summary>
        [SerializeField]
        private bool _isSpawned;

        /// <summary>
        /// Set by a death or by a failed spawn attempt, and cleared only by Incomplete.
        /// </summary>
        [SerializeField]
        private bool _isCompleted;

        public Character SpawnedCharacter
        {
            get
            {
                return _spawnedCharacter;
            }
        }

        private const string SpawnVFXName = "fx_monster_spawnpoint";
        /// <summary>
        /// The share of the effect's duration to wait before the character appears; with a 2-second
        /// effect the character spawns after 1.4 seconds.
        /// </summary>
        private const float SpawnDelayRatioOnDurationVFX = 0.7f;

        public override void AutoNaming()
        {
            if (EliteMonsters == null || EliteMonsters.Length == 0)
            {
                if (Monsters != null && Monsters.Length > 0)
                {
                    XDebug.LogError("EliteMonster가 없음: " + this.GetHierarchyPath());
                }
            }
        }

        // 캐릭터 스폰

        public void StartSpawn()
        {
            StartXCoroutine(ProcessSpawn(SpawnDelayTime));
        }

        private IEnumerator ProcessSpawn(float delayTime)
        {
            if (Mathf.Approximately(0.0f, delayTime) == false)
            {
                yield return new WaitForSeconds(delayTime);
            }

            float delayTimeOnSpawning = 0.0f;
            // The spawn effect plays and its wait elapses before the prefab is instantiated, so
            // the effect leads the character.
            if (TryEliteSpawn())
            {
                delayTimeOnSpawning = SpawnVFX();
                if (!ValueTypeEx.IsZero(delayTimeOnSpawning))
                {
                    yield return new WaitForSeconds(delayTimeOnSpawning);
                }

                DoEliteSpawn();
            }
            else if (TrySpawn())
            {
                delayTimeOnSpawning = SpawnVFX();
                if (!ValueTypeEx.IsZero(delayTimeOnSpawning))
                {
                    yield return new WaitForSeconds(delayTimeOnSpawning);
                }

                DoSpawn();
            }
            else
            {
                Log.Error("어떤 캐릭터도 생성하지 못했습니다. {0}", SpawnedCharacter != null ? SpawnedCharacter.SID.ToString() : this.GetHierarchyPath());
                // Marks the slot complete even though nothing spawned. _isSpawned stays false,
                // though, so CheckCompleted still reports false.
                Complete();
            }
        }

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

            // A completed slot stays blocked until Incomplete is called.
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
            // 몬스터 캐릭터 소환

            int randomIndex = RandomEx.Range(0, Monsters.Length);
            CharacterNames monsterName = Monsters[randomIndex];

            string prefabName = monsterName.ToString();
            if (!string.IsNullOrEmpty(prefabName))
            {
                _spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(prefabName, position);
                if (_spawnedCharacter != null)
                {
                    SetSpawnPosition();
                    bool spawnFacingRight = GetSpawnFacingRight();
                    _spawnedCharacter.ForceSetFlip(spawnFacingRight);
                    // Setup runs a frame later, while _isSpawned is set right away, so the slot
                    // counts as spawned before its death hook exists.
                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter();
                    });
                    _isSpawned = true;
                }
                else
                {
                    Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}", monsterName.ToLogString());
                }
            }
            else
            {
                Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}", monsterName.ToLogString());
            }
        }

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

            return true;
        }

        public void DoEliteSpawn()
        {
            // 몬스터 캐릭터 소환

            int randomIndex = RandomEx.Range(0, EliteMonsters.Length);
            CharacterNames monsterName = EliteMonsters[randomIndex];

            string prefabName = monsterName.ToString();
            if (!string.IsNullOrEmpty(prefabName))
            {
                _spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(prefabName, position);
                if (_spawnedCharacter != null)
                {
                    SetSpawnPosition();
                    bool spawnFacingRight = GetSpawnFacingRight();
                    _spawnedCharacter.ForceSetFlip(spawnFacingRight);
                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter();
                    });
                    _isSpawned = true;
                }
                else
                {
                    Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}", monsterName.ToLogString());
                }
            }
            else
            {
                Log.Error("캐릭터를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}", monsterName.ToLogString());
            }
        }

        private void OnSpawnCharacter()
        {
            RegisterDieCallback();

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

            _spawnedCharacter.characterAnimator.AnimationSpawn();
        }

        protected void OnMonsterCharacterDied(Character diedCharacter)
        {
            if (_spawnedCharacter == null)
            {
                // Logged only; completion and the group callback still follow.
                Log.Error("캐릭터가 사망했습니다. {0}({1}). 등록된 캐릭터가 없습니다.", diedCharacter.GetHierarchyPath(), diedCharacter.SID.ToString());
            }

            Complete();

            CallbackSpawnedCharacterDied();
        }

        private void CallbackSpawnedCharacterDied()
        {
            if (OnDiedCallbackInGroup != null)
            {
                OnDiedCallbackInGroup.Invoke();
            }
        }

        // 캐릭터 따라가기 추가

        private void Follow()
        {
            if (_spawnedCharacter == null)
            {
                return;
            }

            // Nothing happens without a FollowPoint, even when UseFollowOnSpawn is set.
            if (FollowPoint != null)
            {
                // UseFollowPosition makes a one-time move to where FollowPoint is right now;
                // otherwise the character keeps following the transform as it moves.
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
                _spawnedCharacter.physicsController.MinDistanceToOwner = MinDistanceToOwner;
                _spawnedCharacter.physicsController.SetFollowCompletedEvent(OnFollowCompleted);

                // Faces toward the follow point: right when the character is to the left of it.
                _spawnedCharacter.ForceSetFlip(_spawnedCharacter.position.x < FollowPoint.position.x);
            }
        }

        private void OnFollowCompleted()
        {
            if (OnFollowCompletedCallback != null)
            {
                OnFollowCompletedCallback.Invoke();
            }
        }

        // Die Callback

        public void RegisterOnDieCharacterEvent(UnityAction callback)
        {
            OnDiedCallbackInGroup = new XEvent();
            OnDiedCallbackInGroup.AddListener(callback);
        }

        // Methods

        private bool GetSpawnFacingRight()
        {
            // Uses local scale, so a mirrored parent does not change the facing; a scale x of 0
            // counts as facing left.
            return localScale.x > 0.0f;
        }

        private void SetSpawnPosition()
        {
            if (VectorEx.IsZero(RandomSpawnAreaSize))
            {
                _spawnedCharacter.position = SpawnExtension.GetSpawnPosition(position, _spawnedCharacter.boxCollider2D);
            }
            else
            {
                _spawnedCharacter.position = SpawnExtension.GetSpawnPosition(position, RandomSpawnAreaSize, _spawnedCharacter.boxCollider2D);
            }
        }

        private float SpawnVFX()
        {
            if (NotUseSpawnVFX)
            {
                return 0.0f;
            }

            if (string.IsNullOrEmpty(SpawnVFXName))
            {
                return 0.0f;
            }

            AutoDespawn vfx = ResourcesManager.SpawnPrefab<AutoDespawn>(SpawnVFXName, position);
            if (vfx == null)
            {
                return 0.0f;
            }

            // A missing effect or one with no positive duration means no wait, though the effect
            // object has already been spawned.
            if (vfx.Duration <= 0.0f)
            {
                return 0.0f;
            }

            return SpawnDelayRatioOnDurationVFX * vfx.Duration;
        }

        // Triggle State

        public void Incomplete()
        {
            _isCompleted = false;
        }

        public void Complete()
        {
            _isCompleted = true;
        }

        public bool CheckCompleted()
        {
            return _isSpawned && _isCompleted;
        }
    }
}
