/*
 * Runs a wave with a single boss that already sits under this object as a child Character.
 * StartWave first notifies the child WaveSequence, then waits out the room's battle delay before
 * playing the boss's spawn animation and turning on its renderer. The room's battle ends through
 * the global boss-died event, and only when the event's SID matches this boss. StopWave and
 * ClearWave have empty bodies.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class BossWave : XBehaviour, IWave
    {
        // 변수들.
        public XRoom Room;
        public WaveSequence Sequence;
        public Deck<int> Deck = new Deck<int>();                    // 존재하는 스포너의 배열 번호. 랜덤하게 호출하기 위해 트럼프 카드 덱 방식으로 처리.
        public Character SpawnedCharacter;

        /// <summary>
        /// 컴포넌트 자동 설정.
        /// </summary>
        public override void AutoGetComponents()
        {
            // Sequence and the boss are looked up among the children and the room among the
            // parents; Sequence and SpawnedCharacter are null-checked wherever they are used.
            Sequence = GetComponentInChildren<WaveSequence>();
            Room = this.FindFirstParentCompnent<XRoom>();
            SpawnedCharacter = GetComponentInChildren<Character>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // Whether the listener is added depends on SpawnedCharacter at registration time, so a
            // wave with no boss child never hears boss deaths; unregistering uses the same test,
            // so the pair stays balanced as long as the field does not change in between.
            if (SpawnedCharacter != null)
            {
                GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossMonsterDied);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            if (SpawnedCharacter != null)
            {
                GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossMonsterDied);
            }
        }

        /// <summary>
        /// 웨이브 시작
        /// </summary>
        public void StartWave()
        {
            // The sequence callback fires before spawning, and the spawn runs in a coroutine, so
            // StartWave returns before the boss appears.
            CallStartWaveCallback();
            StartSpawnCharacter();
        }

        /// <summary>
        /// 웨이브 끝
        /// </summary>
        public void EndWave()
        {
            // This only forwards to the sequence; ending the room's battle is done by
            // OnBossMonsterDied.
            CallEndWaveCallback();
        }

        /// <summary>
        /// 웨이브 정지
        /// </summary>
        public void StopWave()
        {
        }

        /// <summary>
        /// 웨이브 내 잔존하는 몬스터를 제거합니다.
        /// </summary>
        public void ClearWave()
        {
        }

        /// <summary>
        /// 전투 준비 시작.
        /// </summary>
        public void SetBattleReady()
        {
            // Puts the boss into its battle-ready animation and, only when it has no target yet,
            // aims it at the player's vital; an existing target is kept.
            if (SpawnedCharacter == null)
            {
                return;
            }
            if (SpawnedCharacter.characterAnimator != null)
            {
                SpawnedCharacter.characterAnimator.UpdateBattleReady(true);
            }
            if (SpawnedCharacter.TargetCharacter == null)
            {
                if (CharacterManager.playerCharacter != null)
                {
                    SpawnedCharacter.SetTargetVital(CharacterManager.playerCharacter.MyVital);
                }
            }
        }

        /// <summary>
        /// 캐릭터를 생성합니다.
        /// </summary>
        void StartSpawnCharacter()
        {
            if (SpawnedCharacter != null)
            {
                // With no boss child, no coroutine starts and no spawn animation plays.
                StartXCoroutine(ProcessSpawnCharacter());
            }
        }

        /// <summary>
        /// 캐릭터를 생성하는 코루틴 함수
        /// </summary>
        IEnumerator ProcessSpawnCharacter()
        {
            // 전투 준비 딜레이 시간.
            if (!Mathf.Approximately(0, Room.BattleDelayTime))
            {
                // The wait is skipped when BattleDelayTime is approximately zero, so the boss
                // shows in the same frame; a delay of 1.5 waits 1.5 scaled seconds.
                yield return new WaitForSeconds(Room.BattleDelayTime);
            }

            // Checked again after the wait because the field could change, or the object be
            // destroyed, during the delay.
            if (SpawnedCharacter != null)
            {
                if (SpawnedCharacter.characterAnimator != null)
                {
                    SpawnedCharacter.characterAnimator.AnimationSpawn();
                }
                if (SpawnedCharacter.characterRenderer != null)
                {
                    SpawnedCharacter.characterRenderer.SetEnabled(true);
                }
            }
        }

        /// <summary>
        /// 보스 몬스터가 죽었을 때의 처리를 합니다.
        /// </summary>
        protected void OnBossMonsterDied(SID bossSID)
        {
            // The event carries the SID of whichever boss died, and only a match with this wave's
            // boss ends the room's battle.
            if (SpawnedCharacter != null &&
                bossSID == SpawnedCharacter.SID)
            {
                Room.EndBattle();
            }
        }

        /// <summary>
        /// 웨이브 시작 시에 호출합니다.
        /// </summary>
        public void CallStartWaveCallback()
        {
            if (Sequence != null)
            {
                Sequence.CallStartSequenceCallback();
            }
        }

        /// <summary>
        /// 웨이브 종료 시에 호출합니다.
        /// </summary>
        public void CallEndWaveCallback()
        {
            if (Sequence != null)
            {
                Sequence.CallEndSequenceCallback();
            }
        }
    }
}
