/*
 * Spawns monster characters on behalf of a parent character and keeps a list of those still alive,
 * up to SpawnMaxCount. StartSpawn runs ProcessSpawn, which waits SpawnDelayTime and then tries an
 * elite spawn before a regular one. Each spawn instantiates a prefab named after the picked
 * CharacterNames value, places it, and sets its facing. One frame later it registers the character
 * in spawnedCharacters, hooks its death, and plays the spawn animation. A death removes the
 * character from the list and raises the callback given to RegisterOnDieCharacterEvent. That
 * removal frees a slot for the next spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class CharacterSpawnerInCharacter : XBehaviour, ICharacterSpawner
    {
        public Character Owner;
        public AttackSpawnEntity SpawnEntity;

        public PositionGroup SpawnPositionGroup;

        public bool ForceDespawnOnSpawn; // 스폰 시에 강제로 디스폰

        public CharacterNames[] Monsters;
        public CharacterNames[] EliteMonsters;
        public int SpawnMaxCount = 1;
        public float SpawnDelayTime;
        public Vector2 RandomSpawnAreaSize;
        public bool UseFollowOnSpawn;
        public Transform FollowPoint;
        public bool UseFollowPosition;
        public float MinDistanceToOwner;

        public XEvent OnFollowCompletedCallback;

        /// <summary>
        /// The oldest registered character still alive (index 0), or null when none are registered.
        /// </summary>
        public Character SpawnedCharacter
        {
            get
            {
                if (spawnedCharacters != null && spawnedCharacters.Count > 0)
                {
                    return spawnedCharacters[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Characters registered by OnSpawnCharacter, at most one per SID; OnMonsterCharacterDied
        /// removes them. Its Count is what TrySpawn and TryEliteSpawn compare against
        /// SpawnMaxCount.
        /// </summary>
        [SerializeField]
        private List<Character> spawnedCharacters = new List<Character>();

        /// <summary>
        /// Set only by RegisterOnDieCharacterEvent; while it is null, deaths are tracked but no
        /// notification is sent.
        /// </summary>
        private XEvent OnDiedCallback;
        /// <summary>
        /// Optional component on the same GameObject, looked up in OnInit; when present, Initialize
        /// hands the monster list to it instead of fixing up SpawnMaxCount.
        /// </summary>
        private ICharacterSpawnerModifier modifier;

        public override void AutoGetComponents()
        {
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (SpawnEntity == null)
            {
                SpawnEntity = this.FindFirstParentCompnent<AttackSpawnEntity>();
            }
        }

        public override void AutoNaming()
        {
            if (EliteMonsters == null || EliteMonsters.Length == 0)
            {
                if (Monsters != null && Monsters.Length > 0)
                {
                    XDebug.LogError("EliteMonster가 없음: " + this.GetHierarchyPath(), "red", true);
                }
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (SpawnEntity == null)
            {
                SpawnEntity = this.FindFirstParentCompnent<AttackSpawnEntity>();
            }

            // GetComponent yields null when no such component exists, which Initialize treats as
            // having no modifier.
            modifier = gameObject.GetComponent<ICharacterSpawnerModifier>();
        }

        /// <summary>
        /// Replaces Monsters with a single entry; EliteMonsters is left as it was, so existing
        /// elites still take priority in ProcessSpawn.
        /// </summary>
        public void Initialize(CharacterNames characterName)
        {
            Monsters = new CharacterNames[] { characterName };
            if (modifier != null)
            {
                modifier.ConvertMonsters();
            }
            else
            {
                // A cap of 0 would make TrySpawn fail every time unless ForceDespawnOnSpawn is set
                // (Count 0 >= 0), so it is raised to 1.
                if (SpawnMaxCount == 0)
                {
                    SetMaxCount(1);
                }
            }
        }

        public void SetMonsters(CharacterNames[] characterNames)
        {
            this.Monsters = characterNames;
        }

        public void SetElites(CharacterNames[] characterNames)
        {
            this.EliteMonsters = characterNames;
        }

        public void SetMaxCount(int maxCount)
        {
            this.SpawnMaxCount = maxCount;
        }

        /// <summary>
        /// Only forgets the tracked characters; they are not despawned. If one of them dies later,
        /// OnMonsterCharacterDied does not find it in the list, so no death callback fires.
        /// </summary>
        public void ClearRegisteredSpawnedCharacters()
        {
            spawnedCharacters.Clear();
        }

        // Character Spawn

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

            // With ForceDespawnOnSpawn the cap is skipped here; ProcessSpawn then makes room by
            // killing the oldest character instead of refusing.
            if (!ForceDespawnOnSpawn && spawnedCharacters != null && spawnedCharacters.Count >= SpawnMaxCount)
            {
                return false;
            }

            return true;
        }

        public void DoSpawn()
        {
            CharacterNames monsterName = PickSpawnCharacterName();
            string prefabName = monsterName.ToString();
            if (!string.IsNullOrEmpty(prefabName))
            {
                // The prefab is spawned without a position; SetSpawnPosition sets the final one
                // right after.
                Character spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(prefabName, null);

                if (spawnedCharacter != null)
                {
                    SetSpawnPosition(spawnedCharacter);
                    bool spawnFacingRight = GetSpawnFacingRight();
                    spawnedCharacter.ForceSetFlip(spawnFacingRight);
                    // Registration is deferred one frame, so a second spawn in the same frame does
                    // not yet see this character counted against SpawnMaxCount.
                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter(spawnedCharacter);
                    });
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

        /// <summary>
        /// Unlike TrySpawn, ForceDespawnOnSpawn is not consulted, so a full list always blocks
        /// elite spawns.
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

            if (spawnedCharacters != null && spawnedCharacters.Count >= SpawnMaxCount)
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
                // Spawned at this spawner's position, then moved again by SetSpawnPosition exactly
                // like a regular spawn.
                var spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(prefabName, position);
                if (spawnedCharacter != null)
                {
                    SetSpawnPosition(spawnedCharacter);
                    bool spawnFacingRight = GetSpawnFacingRight();
                    spawnedCharacter.ForceSetFlip(spawnFacingRight);
                    CoroutineNextFrame(() =>
                    {
                        OnSpawnCharacter(spawnedCharacter);
                    });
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

        public void StartSpawn()
        {
            StartXCoroutine(ProcessSpawn(SpawnDelayTime));
        }

        /// <summary>
        /// A delay approximately equal to zero skips the wait altogether.
        /// </summary>
        private IEnumerator ProcessSpawn(float delayTime)
        {
            if (Mathf.Approximately(0.0f, delayTime) == false)
            {
                yield return new WaitForSeconds(delayTime);
            }

            // Elites are checked first, so while EliteMonsters has entries and the list is below
            // the cap, regular Monsters are never chosen.
            if (TryEliteSpawn())
            {
                DoEliteSpawn();
            }
            else if (TrySpawn())
            {
                // Example: SpawnMaxCount 1 with one character alive and ForceDespawnOnSpawn set.
                // TrySpawn passes and TryForceDespawn returns true. The existing character is
                // killed, the coroutine waits one physics step, and then a new one spawns.
                if (TryForceDespawn())
                {
                    ForceDespawn();
                    // Gives the Suicide one fixed update to take effect before the replacement
                    // appears.
                    yield return new WaitForFixedUpdate();
                }

                DoSpawn();
            }
            else
            {
                // Reached when both checks fail: no monsters configured, or the list is at the cap
                // without force-despawn.
                string monstersString = StringEx.GetString(StringEx.GetStringArray(Monsters));
                Log.Error("어떤 캐릭터도 생성하지 못했습니다. {0}, count: {1}, {2}", monstersString, spawnedCharacters.Count, this.GetHierarchyPath());
            }
        }

        /// <summary>
        /// Registration comes before the die hook, so a death reported through the hook always
        /// finds the character in the list.
        /// </summary>
        private void OnSpawnCharacter(Character spawnedCharacter)
        {
            RegisterWithSpawnedCharacters(spawnedCharacter);
            RegisterDieCallback(spawnedCharacter);
            PlaySpawnAnimation(spawnedCharacter);
        }

        private bool TryForceDespawn()
        {
            if (ForceDespawnOnSpawn == false)
            {
                return false;
            }

            // Force-despawn only happens at the cap; below it the new character is simply added.
            if (spawnedCharacters.Count < SpawnMaxCount)
            {
                return false;
            }

            return true;
        }

        private void ForceDespawn()
        {
            if (spawnedCharacters.Count > 0 && spawnedCharacters[0] != null)
            {
                // Kills the oldest tracked character. It leaves spawnedCharacters only if its
                // death reaches OnMonsterCharacterDied.
                spawnedCharacters[0].MyVital.Suicide();
            }
        }

        private void RegisterWithSpawnedCharacters(Character spawnedCharacter)
        {
            // Deduplicates by SID rather than by reference, so a character with an SID already in
            // the list is not added again.
            for (int i = 0; i < spawnedCharacters.Count; ++i)
            {
                if (spawnedCharacters[i].SID == spawnedCharacter.SID)
                {
                    return;
                }
            }

            spawnedCharacters.Add(spawnedCharacter);
        }

        private void RegisterDieCallback(Character spawnedCharacter)
        {
            if (spawnedCharacter != null)
            {
                spawnedCharacter.RegisterDieCallback(OnMonsterCharacterDied);
            }
        }

        private void PlaySpawnAnimation(Character spawnedCharacter)
        {
            if (spawnedCharacter == null)
            {
                return;
            }

            if (spawnedCharacter.characterAnimator == null)
            {
                return;
            }

            spawnedCharacter.characterAnimator.AnimationSpawn();
        }

        private void OnMonsterCharacterDied(Character diedCharacter)
        {
            // Deaths of characters not in the list, for example after
            // ClearRegisteredSpawnedCharacters, are ignored without a callback.
            if (spawnedCharacters.Contains(diedCharacter))
            {
                spawnedCharacters.Remove(diedCharacter);

                CallbackSpawnedCharacterDied();
            }
        }

        private void SetSpawnPosition(Character spawnedCharacter)
        {
            // With a position group, the group picks a point and the collider-aware step then
            // refines from that point. Without one, the refinement starts from this spawner's own
            // position.
            if (SpawnPositionGroup != null)
            {
                SetSpawnPositionInGroup(spawnedCharacter);
                SetSpawnPositionWithCollider(spawnedCharacter.position, spawnedCharacter);
                return;
            }

            SetSpawnPositionWithCollider(position, spawnedCharacter);
        }

        private void SetSpawnPositionInGroup(Character spawnedCharacter)
        {
            // UseLocalPosition treats group points as offsets from this spawner; otherwise they
            // are used as world positions.
            if (SpawnPositionGroup.UseLocalPosition)
            {
                if (SpawnPositionGroup.UseShuffle)
                {
                    // Refills the shuffled deck once it has been drawn empty, so picks cycle
                    // through every point before any repeats.
                    if (SpawnPositionGroup.DeckCount == 0)
                    {
                        SpawnPositionGroup.Shuffle();
                    }

                    spawnedCharacter.position = position + SpawnPositionGroup.PickPosition();
                    return;
                }

                // If neither UseShuffle nor UseCircular is set, the character's position is left
                // untouched here.
                if (SpawnPositionGroup.UseCircular)
                {
                    spawnedCharacter.position = position + SpawnPositionGroup.GetCurrentPoint();
                }
            }
            else
            {
                if (SpawnPositionGroup.UseShuffle)
                {
                    if (SpawnPositionGroup.DeckCount == 0)
                    {
                        SpawnPositionGroup.Shuffle();
                    }

                    spawnedCharacter.position = SpawnPositionGroup.PickPosition();
                    return;
                }

                if (SpawnPositionGroup.UseCircular)
                {
                    spawnedCharacter.position = SpawnPositionGroup.GetCurrentPoint();
                }
            }
        }

        private void SetSpawnPositionWithCollider(Vector3 spawnPosition, Character spawnedCharacter)
        {
            // A zero RandomSpawnAreaSize uses the overload without a random area; any other size
            // passes the area along.
            if (VectorEx.IsZero(RandomSpawnAreaSize))
            {
                spawnedCharacter.position = SpawnExtension.GetSpawnPosition(spawnPosition, spawnedCharacter.boxCollider2D);
            }
            else
            {
                spawnedCharacter.position = SpawnExtension.GetSpawnPosition(spawnPosition, RandomSpawnAreaSize, spawnedCharacter.boxCollider2D);
            }
        }

        private CharacterNames PickSpawnCharacterName()
        {
            // 몬스터 캐릭터 소환
            int randomIndex = RandomEx.Range(0, Monsters.Length);
            return Monsters[randomIndex];
        }

        /// <summary>
        /// The group's scale counts 0 as facing right (&gt;= 0), while the spawner's lossy scale
        /// counts 0 as facing left (&gt; 0). Example: a group scale x of -1 makes the character
        /// face left.
        /// </summary>
        private bool GetSpawnFacingRight()
        {
            if (SpawnPositionGroup != null)
            {
                return SpawnPositionGroup.GetCurrentScale().x >= 0.0f;
            }

            return lossyScale.x > 0.0f;
        }

        // Die Callback

        public void RegisterOnDieCharacterEvent(UnityAction action)
        {
            OnDiedCallback = new XEvent();
            OnDiedCallback.AddListener(action);
        }

        private void CallbackSpawnedCharacterDied()
        {
            if (OnDiedCallback != null)
            {
                OnDiedCallback.Invoke();
            }
        }
    }
}
