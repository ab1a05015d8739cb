using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// Wave that spawns from spawners drawn in shuffled order. It ends once the number of completed
    /// spawners reaches SpawnCount.
    /// </summary>
    public class AnnihilateWave : XBehaviour, IWave
    {
        // 변수들.
        public XRoom Room;
        public WaveSequence Sequence;
        /// <summary>
        /// Holds one index per spawner. It is rebuilt and reshuffled on every StartWave.
        /// </summary>
        public Deck<int> Deck = new Deck<int>();                    // 존재하는 스포너의 배열 번호. 랜덤하게 호출하기 위해 트럼프 카드 덱 방식으로 처리.

        public CharacterSpawnerInRoom[] WaveSpawners;               // 딜레이 타입마다 존재하는 스포너.
        /// <summary>
        /// Should be at most WaveSpawners.Length, since Deck.Get(i) is read for every i below it
        /// and the deck holds only that many indices.
        /// </summary>
        public int SpawnCount = 0;                                  // 실제 생성하는 몬스터의 개수.
        bool m_isWaveComplete;                                      // 웨이브 완료 여부.
        Coroutine _waveCoroutine;

        /// <summary>
        /// 초기화
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            if (WaveSpawners != null)
            {
                // 웨이브 내 생성장소마다 죽었는지 로직을 추가합니다.
                for (int i = 0; i < WaveSpawners.Length; i++)
                {
                    WaveSpawners[i].RegisterOnDieCharacterEvent(OnDieCharacterInSpawner);
                }
            }
        }

        /// <summary>
        /// 캐릭터가 죽었을 때의 처리.
        /// </summary>
        void OnDieCharacterInSpawner()
        {
            // 스포너 별 웨이브 완료 조건.
            if (m_isWaveComplete)
            {
                Log.Error("이미 완료된 웨이브 입니다. {0}", this.GetHierarchyPath());
                return;
            }

            // Recounted over all spawners on every death rather than tallied, so the result
            // depends only on the current spawner states.
            int completedCount = 0;
            for (int i = 0; i < WaveSpawners.Length; i++)
            {
                if (WaveSpawners[i].CheckCompleted())
                {
                    completedCount += 1;
                }
            }

            // 스폰된 수만큼 죽었다면, 웨이브가 끝입니다.
            if (completedCount >= SpawnCount)
            {
                EndWave();

                // Set after EndWave, so any further death callbacks log an error and return
                // without ending the wave again.
                m_isWaveComplete = true;
            }
        }

        /// <summary>
        /// 웨이브 시작
        /// </summary>
        public void StartWave()
        {
            // The deck must be rebuilt before the coroutine reads it.
            ShuffleDeck();
            StartSpawnCharacters();
            CallStartWaveCallback();
        }

        /// <summary>
        /// 웨이브 끝
        /// </summary>
        public void EndWave()
        {
            Room.OnEndWave();
            CallEndWaveCallback();
        }

        /// <summary>
        /// 웨이브 정지
        /// </summary>
        public void StopWave()
        {
            // Only stops the remaining spawns. Characters already spawned stay until ClearWave.
            StopXCoroutine(ref _waveCoroutine);
        }

        /// <summary>
        /// 웨이브 내 잔존하는 몬스터를 제거합니다.
        /// </summary>
        public void ClearWave()
        {
            for (int i = 0; i < WaveSpawners.Length; i++)
            {
                WaveSpawners[i].Complete();
            }
        }

        /// <summary>
        /// 덱을 만듭니다. 순서는 랜덤입니다.
        /// </summary>
        void ShuffleDeck()
        {
            Deck.Clear();
            for (int i = 0; i < WaveSpawners.Length; i++)
            {
                Deck.Add(i);
            }
            Deck.Shuffle();
        }

        /// <summary>
        /// 몬스터들을 생성합니다.
        /// </summary>
        void StartSpawnCharacters()
        {
            // A second StartWave while spawning is still running does not start a second
            // coroutine.
            if (_waveCoroutine == null)
            {
                _waveCoroutine = StartXCoroutine(ProcessSpawnCharacters());
            }
        }

        /// <summary>
        /// 몬스터들을 생성 처리하는 코루틴 함수
        /// </summary>
        IEnumerator ProcessSpawnCharacters()
        {
            var wait = new WaitForFixedUpdate();

            for (int i = 0; i < SpawnCount; i++)
            {
                int spawnerIndex = Deck.Get(i);

                // 대기 중으로 갱신합니다.
                WaveSpawners[spawnerIndex].Incomplete();

                // 몬스터를 생성합니다.
                WaveSpawners[spawnerIndex].StartSpawn();

                // At most one spawner starts per physics step.
                yield return wait;
            }

            // Cleared so that a later StartWave can start spawning again.
            _waveCoroutine = null;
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
