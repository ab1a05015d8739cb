/*
 * Targets the nearest character of the owner's target type anywhere in the world, skipping air
 * characters when IsIgnoreAirCharacter is set. For a character with parts it picks the nearest
 * eligible vital among the body and its parts. A coroutine searches once a second until the owner
 * has a target, and monster spawn, boss battle-ready and monster death events start it again. It
 * uses no colliders, so ResetValues and Lock do nothing and CheckActive always returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// Character 객체 주변의 Vital를 탐색하여 공격 타겟으로 정함
    /// </summary>
    public class SummonDetectSystem : XBehaviour, IDetectSystem
    {
        public Character Owner;
        /// <summary>
        /// Passed to the world search; when true, air characters are left out.
        /// </summary>
        public bool IsIgnoreAirCharacter = false;

        private Coroutine _detectCoroutine;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent<SID>.Register(GlobalEventType.MONSTER_CHARACTER_SPAWNED, OnMonsterCharacterSpawned);
            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_BATTLE_READY, OnMonsterCharacterSpawned);
            GlobalEvent<MonsterCharacter>.Register(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<SID>.Unregister(GlobalEventType.MONSTER_CHARACTER_SPAWNED, OnMonsterCharacterSpawned);
            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_BATTLE_READY, OnMonsterCharacterSpawned);
            GlobalEvent<MonsterCharacter>.Unregister(GlobalEventType.MONSTER_CHARACTER_DIED, OnMonsterCharacterDied);
        }

        /// <summary>
        /// The spawned monster's SID is not used; any spawn just starts a search if the owner has
        /// no target.
        /// </summary>
        private void OnMonsterCharacterSpawned(SID monsterSID)
        {
            StartDetect();
        }

        /// <summary>
        /// A death matching the current target by SID clears it and searches again; a death while
        /// there is no target also starts a search, and any other death is ignored.
        /// </summary>
        private void OnMonsterCharacterDied(MonsterCharacter monster)
        {
            if (monster.MyVital == null)
            {
                return;
            }

            if (Owner.TargetVital != null)
            {
                if (Owner.TargetVital.SID != monster.MyVital.SID)
                {
                    return;
                }

                Owner.ResetTargetVital();
            }

            StartDetect();
        }

        /// <summary>
        /// Starts only when the owner has no target and no loop is recorded, so repeated events
        /// never stack loops.
        /// </summary>
        public void StartDetect()
        {
            if ((Owner.TargetVital == null) && (_detectCoroutine == null))
            {
                _detectCoroutine = StartXCoroutine(DoDetectUntilDetect());
            }
        }

        private void StopDetect()
        {
            StopXCoroutine(ref _detectCoroutine);
        }

        /// <summary>
        /// Repeats DoDetect every second until a target is set, then clears the handle so
        /// StartDetect can begin again.
        /// </summary>
        private IEnumerator DoDetectUntilDetect()
        {
            WaitForSeconds waitForSeconds = new WaitForSeconds(1);

            while (Owner.TargetVital == null)
            {
                DoDetect();
                yield return waitForSeconds;
            }

            _detectCoroutine = null;
        }

        public void Initialize()
        {
            StopDetect();
            StartDetect();
        }

        public void ResetValues()
        {
        }

        public bool CheckActive()
        {
            return true;
        }

        public void Lock()
        {
        }

        private void DoDetect()
        {
            // Characters of the owner's target type are searched across the whole world, not
            // within any area.
            List<Character> targets = CharacterManager.Instance.FindInWorld(Owner.DataCharacter.TargetType, IsIgnoreAirCharacter);
            if (targets == null || targets.Count == 0)
            {
                return;
            }

            // With more than one candidate the list is sorted by distance from position, so the
            // first entry is the nearest character.
            if (targets.Count > 1)
            {
                targets.SortByDistance(position);
            }

            Character character = targets[0];

            // For a character with parts, the candidates are its main vital and each part vital
            // not flagged IsIgnoreSettingTarget, and the nearest becomes the target. E.g. with the
            // body flagged and two parts at distances 3 and 1, the part at 1 is chosen.
            if (character.PartsVital != null && character.PartsVital.Count > 0)
            {
                List<Vital> relatedVitals = new List<Vital>();
                if (!character.MyVital.IsIgnoreSettingTarget)
                {
                    relatedVitals.Add(character.MyVital);
                }

                for (int i = 0; i < character.PartsVital.Count; i++)
                {
                    if (!character.PartsVital[i].IsIgnoreSettingTarget)
                    {
                        relatedVitals.Add(character.PartsVital[i]);
                    }
                }

                // When every vital is flagged, no target is set and the loop tries again after a
                // second.
                if (relatedVitals.Count == 0)
                {
                    return;
                }

                relatedVitals.SortByDistance(position);
                Owner.SetTargetVital(relatedVitals[0]);
            }
            else
            {
                // Without parts the main vital is used directly, without checking its
                // IsIgnoreSettingTarget flag.
                Owner.SetTargetVital(character.MyVital);
            }
        }
    }
}
