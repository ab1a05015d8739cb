/*
 * Heals nearby characters of the listed ally types at a fixed interval, using a trigger circle.
 * StartHealNearbyAllies plays the sounds and starts a coroutine. The coroutine waits DelayTime,
 * collects up to TargetCount allies already in range (with optional tether lines), enables the
 * trigger, then heals every tracked ally each IntervalTime while the collider stays enabled.
 * Trigger enter and exit keep NearbyAllies current, and allies at full health can be dropped. A
 * monster death removes that monster or, if it is the owner, clears everything.
 * StopHealNearbyAllies, which also runs on disable, ends the loop and empties the lists and lines.
 */
using System.Collections;
using System.Collections.Generic;
using ObmeRix.Audio;
using UnityEngine;

namespace ObmeRix
{
    public class Shrine : XBehaviour
    {
        public Character Owner;

        public CircleCollider2D CircleCollider2D;
        public List<CharacterTypes> AllyCharacterTypes = new List<CharacterTypes>();
        public List<Character> NearbyAllies = new List<Character>();
        public List<Character> OutAllies = new List<Character>();

        public bool AutoHealOnStart = false;
        public bool UseLineRenderer = false;
        public GameObject LineRendererPrefab;
        public bool IsWithoutHealFX = false;
        /// <summary>
        /// Limits only the allies picked up by the first area scan in AddAllies. Characters that
        /// enter the trigger later are not counted against it.
        /// </summary>
        public int TargetCount;

        public float DelayTime;
        public float IntervalTime;
        public int HealValue;

        /// <summary>
        /// Maps each ally that got a tether line to its renderer, so the line can be despawned when
        /// the ally leaves, fills up or dies.
        /// </summary>
        readonly Dictionary<Character, PairLineRenderer> LinesAllies = new Dictionary<Character, PairLineRenderer>();

        /// <summary>
        /// When set, an ally whose health is full after a heal stops being tracked. It stays off
        /// the list until the trigger sees it enter again.
        /// </summary>
        public bool IsOutOnFullHealth;

        public string StartSFX;
        public string ProcessSFX;
        AudioObject m_processAudioObject;

        #region Auto

        public override void AutoGetComponents()
        {
            CircleCollider2D = GetComponent<CircleCollider2D>();
            Owner = this.FindFirstParentCompnent<Character>();
        }

        public override void AutoAddComponents()
        {
            CircleCollider2D = GetComponent<CircleCollider2D>();
            if (CircleCollider2D == null)
            {
                CircleCollider2D = gameObject.AddComponent<CircleCollider2D>();
            }
        }

        public override void AutoSetting()
        {
            gameObject.layer = 16;
            if (CircleCollider2D != null)
            {
                CircleCollider2D.isTrigger = true;
                // The collider starts disabled. Enabling it turns on ally tracking and also keeps
                // the heal loop running, because the loop checks enabled.
                CircleCollider2D.enabled = false;
            }
        }

        #endregion Auto

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // Disabling the object ends healing and drops all tracked allies, lines and the
            // process sound.
            StopHealNearbyAllies();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Resolves the owner again at init if it was not assigned, because
            // OnMonsterCharacterDied reads Owner.SID.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (AutoHealOnStart)
            {
                SetTriggerEnabled(true);
            }
            else
            {
                SetTriggerEnabled(false);
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (AutoHealOnStart)
            {
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, StartHealNearbyAllies);
                // Also starts at once if a player character already exists, instead of waiting for
                // the next spawn event.
                if (CharacterManager.playerCharacter != null)
                {
                    StartHealNearbyAllies();
                }
            }

            GlobalEvent<MonsterCharacter>.Register(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (AutoHealOnStart)
            {
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, StartHealNearbyAllies);
            }

            GlobalEvent<MonsterCharacter>.Unregister(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        #region Trigger Ally

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (character == null)
            {
                return;
            }
            // Whiplanter characters are never tracked, here or in the exit handler or the area
            // scan.
            if (character.Name == CharacterNames.Whiplanter)
            {
                return;
            }

            if (!AllyCharacterTypes.Contains(character.Type))
            {
                return;
            }
            // Characters that enter here are added without a tether line and without checking
            // TargetCount.
            if (ContainsAlly(character))
            {
                return;
            }

            AddAlly(character);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (character == null)
            {
                return;
            }
            if (character.Name == CharacterNames.Whiplanter)
            {
                return;
            }

            // Exit is not filtered by ally type. Removing a line or ally that is not tracked does
            // nothing.
            RemoveLine(character);
            RemoveAlly(character);
        }

        #endregion Trigger Ally

        private bool ContainsAlly(Character character)
        {
            if (NearbyAllies == null)
            {
                return false;
            }

            return NearbyAllies.Contains(character);
        }

        public void AddAllies()
        {
            Character[] characters = CharacterManager.Instance.FindInArea(position, CircleCollider2D.radius, AllyCharacterTypes);
            int cnt = 0;
            for (int i = 0; i < characters.Length; i++)
            {
                Character character = characters[i];
                if (character == null)
                {
                    continue;
                }

                if (character.Name == CharacterNames.Whiplanter)
                {
                    continue;
                }

                if (ContainsAlly(character))
                {
                    continue;
                }

                // Once cnt reaches TargetCount the rest are skipped. With TargetCount 2 and four
                // eligible characters, only the first two in returned order are added; TargetCount
                // 0 adds none.
                if (TargetCount <= cnt)
                {
                    continue;
                }

                AddAlly(character);
                ShowLineRenderer(character);
                cnt += 1;
            }
        }

        private void AddAlly(Character character)
        {
            if (NearbyAllies == null)
            {
                return;
            }
            if (NearbyAllies.Contains(character))
            {
                return;
            }

            NearbyAllies.Add(character);
        }

        private void RemoveAlly(Character character)
        {
            if (NearbyAllies == null)
            {
                return;
            }
            if (NearbyAllies.Contains(character))
            {
                NearbyAllies.Remove(character);
            }
        }

        public void ClearAllies()
        {
            NearbyAllies?.Clear();
        }

        private void AddLine(Character character, PairLineRenderer lineRenderer)
        {
            if (LinesAllies == null)
            {
                return;
            }
            if (LinesAllies.ContainsKey(character))
            {
                return;
            }

            LinesAllies.Add(character, lineRenderer);
        }

        private void RemoveLine(Character character)
        {
            if (LinesAllies == null)
            {
                return;
            }
            if (LinesAllies.ContainsKey(character))
            {
                LinesAllies[character].Despawn();
                LinesAllies.Remove(character);
            }
        }

        public void ClearLines()
        {
            if (LinesAllies == null)
            {
                return;
            }

            // Lines are found through NearbyAllies, so this must run before the ally list is
            // cleared.
            for (int i = 0; i < NearbyAllies.Count; i++)
            {
                Character character = NearbyAllies[i];
                RemoveLine(character);
            }
            LinesAllies.Clear();
        }

        private void ShowLineRenderer(Character character)
        {
            if (UseLineRenderer)
            {
                // Without a prefab no line is made, and the ally is tracked with no entry in
                // LinesAllies.
                PairLineRenderer lineRenderer = SpawnLineRenderer();
                if (lineRenderer != null)
                {
                    lineRenderer.SetPoints(transform, character.transform);
                    AddLine(character, lineRenderer);
                }
            }
        }

        private PairLineRenderer SpawnLineRenderer()
        {
            if (LineRendererPrefab != null)
            {
                return ResourcesManager.Instantiate<PairLineRenderer>(LineRendererPrefab, transform, true);
            }
            return null;
        }

        public void SetTriggerEnabled(bool enabled)
        {
            if (CircleCollider2D != null)
            {
                CircleCollider2D.enabled = enabled;
            }
        }

        public void StartHealNearbyAllies()
        {
            // The null check keeps a second call, such as a later player spawn event, from
            // starting another loop. The loop clears the field itself when it ends.
            if (_healingCoroutine == null)
            {
                SpawnStartSFX();
                SpawnProcessSFX();

                _healingCoroutine = StartXCoroutine(ProcessHealNearbyAllies());
            }
        }

        public void StopHealNearbyAllies()
        {
            // Order matters here. The coroutine is stopped first, and lines are cleared while
            // NearbyAllies still lists their owners.
            StopXCoroutine(ref _healingCoroutine);
            SetTriggerEnabled(false);
            ClearLines();
            ClearAllies();
            DespawnProcessSFX();
        }

        Coroutine _healingCoroutine = null;

        IEnumerator ProcessHealNearbyAllies()
        {
            // A zero delay skips the wait, so the scan runs in the same frame the loop starts.
            if (!Mathf.Approximately(0.0f, DelayTime))
            {
                yield return new WaitForSeconds(DelayTime);
            }

            AddAllies();
            // The trigger is enabled after the scan. From here on, both the scan and trigger enter
            // events feed NearbyAllies, and AddAlly filters out duplicates.
            SetTriggerEnabled(true);

            WaitForSeconds wait = new WaitForSeconds(IntervalTime);
            // Turning the collider off, for example through StopHealNearbyAllies or
            // SetTriggerEnabled(false), ends the loop after its current wait.
            while (CircleCollider2D.enabled)
            {
                DoHealNearbyAllies();

                yield return wait;
            }
            _healingCoroutine = null;
        }

        private void DoHealNearbyAllies()
        {
            if (NearbyAllies == null)
            {
                return;
            }

            // Allies that are dead, despawned or not yet spawned stay in the list but get no heal.
            for (int i = 0; i < NearbyAllies.Count; i++)
            {
                if (NearbyAllies[i].IsSpawned == false)
                {
                    continue;
                }

                if (NearbyAllies[i].IsDied)
                {
                    continue;
                }

                if (NearbyAllies[i].IsDespawned)
                {
                    continue;
                }

                // 치유 효과
                if (IsWithoutHealFX)
                {
                    NearbyAllies[i].MyVital.HealWithoutFX(HealValue);
                }
                else
                {
                    NearbyAllies[i].MyVital.HealHealth(HealValue);
                }

                // 꽉 차있는 아군을 체크한다.
                if (IsOutOnFullHealth && NearbyAllies[i].MyVital.health.CheckCurrentValueIsMax())
                {
                    // Full allies are only collected here. Removing them inside this indexed loop
                    // would shift the list and skip the next ally.
                    OutAllies.Add(NearbyAllies[i]);
                }
            }

            // 꽉 차있는 아군을 제외시킨다.
            if (IsOutOnFullHealth)
            {
                // Each collected ally loses its tether line and its tracking. With allies A, B and
                // C where B is full, only A and C are healed on the next tick.
                for (int i = 0; i < OutAllies.Count; i++)
                {
                    if (NearbyAllies.Contains(OutAllies[i]))
                    {
                        RemoveLine(OutAllies[i]);
                        NearbyAllies.Remove(OutAllies[i]);
                    }
                }
                OutAllies.Clear();
            }
        }

        private void OnMonsterCharacterDied(MonsterCharacter monster)
        {
            // A dying monster other than the owner is simply dropped. The owner's death clears all
            // lines and allies, but it does not stop the heal loop.
            if (Owner.SID != monster.SID)
            {
                RemoveLine(monster);
                RemoveAlly(monster);
                return;
            }

            ClearLines();
            ClearAllies();
        }

        #region SFX

        protected void SpawnStartSFX()
        {
            AudioManager.PlaySFXOneShot(ResourcesManager.LoadClip(StartSFX));
        }

        protected void SpawnProcessSFX()
        {
            AudioManager.PlaySFXOneShot(ResourcesManager.LoadClip(ProcessSFX));
        }

        protected void DespawnProcessSFX()
        {
            if (m_processAudioObject != null)
            {
                AudioManager.StopSFX(m_processAudioObject);
                m_processAudioObject = null;
            }
        }

        #endregion SFX
    }
}
