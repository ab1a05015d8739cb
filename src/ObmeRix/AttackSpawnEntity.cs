/*
 * An attack entity that spawns characters through a child CharacterSpawnerInCharacter. Initialize
 * sets up the spawner with the hitmark's CharacterName. Activate either applies once for Single
 * hits or starts a coroutine that applies repeatedly over the hitmark Duration for Continuous
 * hits. Every Apply starts spawning and then calls OnApply. One coroutine handle blocks a second
 * continuous run and is stopped on release or disable, or cleared when the run ends.
 */
using System.Collections;
using UnityEngine;


namespace ObmeRix
{
    public class AttackSpawnEntity : AttackEntity
    {
        public CharacterSpawnerInCharacter Spawner;

        /// <summary>
        /// Non-null while a continuous run is in progress; StartContinuousApply refuses to start
        /// another until it is null again.
        /// </summary>
        private Coroutine _continuousCoroutine;


        public override void AutoGetComponents()
        {
            Spawner = GetComponentInChildren<CharacterSpawnerInCharacter>();
        }

        public override void AutoSetting()
        {
            Initialize();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Covers the case where AutoGetComponents never ran, by searching the children again
            // at init.
            if (Spawner == null)
            {
                Spawner = GetComponentInChildren<CharacterSpawnerInCharacter>();
            }
        }

        public override void Release()
        {
            base.Release();

            StopContinuousApply();
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            StopContinuousApply();
        }

        public override void Initialize()
        {
            base.Initialize();

            if (DataHitmark != null)
            {
                SetSpawnCharacter(DataHitmark.CharacterName);
            }
        }

        public override void Activate()
        {
            base.Activate();

            // Any hit type other than Single or Continuous only logs an error, and nothing is
            // applied.
            switch (DataHitmark.HitType)
            {
                case AttackHitTypes.Single:
                    {
                        Apply();
                    }
                    break;

                case AttackHitTypes.Continuous:
                    {
                        StartContinuousApply(DataHitmark.Duration);
                    }
                    break;

                default:
                    // The placeholders are indexed, so the hit type fills {1} and the hitmark name
                    // fills {0}, whatever their order in the text.
                    Log.Error("Attack Spawn Entity`s Hit Type is {1}. {0}", HitmarkName.ToLogString(), DataHitmark.HitType.ToSelectString(AttackHitTypes.None));
                    break;
            }
        }

        public override bool CheckAttackable()
        {
            // The base check runs first, so TrySpawn is only asked when the entity is otherwise
            // able to attack.
            if (!base.CheckAttackable())
            {
                return false;
            }

            if (!Spawner.TrySpawn())
            {
                return false;
            }

            return true;
        }

        public override bool Apply()
        {
            base.Apply();

            if (Spawner != null)
            {
                Spawner.StartSpawn();
                OnApply();
                return true;
            }
            else
            {
                Log.Error("Attack Spawn Entity의 Character Spawner가 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
                return false;
            }
        }

        public override bool Execute()
        {
            return Apply();
        }

        private void StartContinuousApply(float duration)
        {
            // Only zero is refused. A negative duration passes this check and makes the run repeat
            // until it is stopped.
            if (Mathf.Approximately(0f, duration))
            {
                Log.Error("Failed to start hitmark continuous apply. duration is zero. {0}", HitmarkName.ToLogString());
                return;
            }

            if (_continuousCoroutine == null)
            {
                float intervalTime = GetInterval(duration);
                _continuousCoroutine = StartXCoroutine(ProcessContinuousApply(duration, intervalTime));
            }
            else
            {
                Log.Error("Failed to start hitmark continuous apply. m_continuousCoroutine is not null. {0}", HitmarkName.ToLogString());
            }
        }

        private void StopContinuousApply()
        {
            StopXCoroutine(ref _continuousCoroutine);
        }

        /// <summary>
        /// Each cycle resets the interval damage index, waits for the end of the frame, applies,
        /// waits the interval, then adds the interval to the elapsed time. With duration 1 and
        /// interval 0.25, applies happen at elapsed 0, 0.25, 0.5 and 0.75. Elapsed then reaches
        /// 1.0, and the check at the top of the loop deactivates the entity.
        /// </summary>
        protected IEnumerator ProcessContinuousApply(float duration, float intervalTime)
        {
            var waitFrame = new WaitForEndOfFrame();
            var waitInterval = new WaitForSeconds(intervalTime);

            // This first yield means the checks below run only after StartContinuousApply has
            // stored the returned handle.
            yield return waitFrame;

            float elapsedTime = 0f;

            while (true)
            {
                // A cleared handle ends the run and deactivates the entity at the next loop start.
                if (_continuousCoroutine == null)
                {
                    Deactivate();
                    _continuousCoroutine = null;
                    yield break;
                }

                if (duration > 0f && duration <= elapsedTime)
                {
                    Deactivate();
                    _continuousCoroutine = null;
                    yield break;
                }

                ResetIntervalDamageIndex();

                yield return waitFrame;

                Apply();

                yield return waitInterval;

                if (duration > 0f)
                {
                    if (duration > elapsedTime)
                    {
                        elapsedTime += intervalTime;
                    }
                    else
                    {
                        Deactivate();
                        _continuousCoroutine = null;
                        yield break;
                    }
                }
            }
        }

        public void SetSpawnCharacter(CharacterNames characterName)
        {
            // Checks the hitmark's own CharacterName rather than the argument, so a hitmark
            // without a character leaves the spawner untouched.
            if (DataHitmark.CharacterName == CharacterNames.None)
            {
                return;
            }

            if (Spawner != null)
            {
                Spawner.Initialize(characterName);
            }
        }
    }
}
