/*
 * An attack entity that hits chosen target vitals. For Single hits it picks one target with
 * GetTargetWithDamageIndex and applies at once, or after the hitmark DelayTime. For Continuous
 * hits it starts one coroutine per target vital and records it in a list keyed by the vital's SID.
 * That record stops the same target from getting two runs at once, and a run removes its own
 * record when it finishes. Deactivate stops every run and empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix
{
    //-----------------------------------------------------------
    //연속 코루틴 정보
    //-----------------------------------------------------------
    public class ContinuousCoroutine
    {
        /// <summary>
        /// SID of the target vital; it is the key used to detect, find and remove this run.
        /// </summary>
        public SID SID;
        public Coroutine coroutine;
    }

    //-----------------------------------------------------------
    //공격 대상 엔티티
    //-----------------------------------------------------------
    public class AttackTargetEntity : AttackEntity
    {
        /// <summary>
        /// At most one entry per target SID, enforced in StartContinuousApply.
        /// </summary>
        private List<ContinuousCoroutine> coroutines = new();   //연속 코루틴 저장 리스트


        public override void Deactivate()
        {
            base.Deactivate();

            //공격 중지
            StopContinuousApply();
        }

        public override void Activate()
        {
            base.Activate();

            if (DataHitmark.HitType == AttackHitTypes.Single)
            {
                // The target is chosen before any delay, so a delayed hit still lands on the vital
                // picked at activation.
                Vital targetVital = GetTargetWithDamageIndex();

                if (DataHitmark.DelayTime > 0)
                {
                    CoroutineNextTimer(DataHitmark.DelayTime, () =>
                    {
                        Apply(targetVital);
                    });
                }
                else
                {
                    Apply(targetVital);
                }
            }
            else if (DataHitmark.HitType == AttackHitTypes.Continuous)
            {
                StartContinuousApply(GetDuration());
            }
            else if (DataHitmark.Name == HitmarkNames.None)
            {
                Log.Error("HitmarkData가 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
            }
            else
            {
                Log.Error("HitType이 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
            }
        }

        /// <summary>
        /// The parameterless form does nothing and reports success; real hits go through
        /// Apply(Vital).
        /// </summary>
        public override bool Apply()
        {
            return true;
        }

        /// <summary>
        /// 대상에게 공격 적용
        /// </summary>
        public void Apply(Vital targetVital)
        {
            base.Apply();

            ApplyWithAttackMethod(targetVital);

            OnApply();

            // The effect spawns at Vector3.zero, then the attack sound plays, after the hit and
            // OnApply.
            SpawnAttackVFX(Vector3.zero);
            PlayAttackSFX();
        }

        private void StartContinuousApply(float duration)
        {
            // A zero duration is ignored without a log here.
            if (Mathf.Approximately(0f, duration))
            {
                return;
            }

            Vital targetVital = GetTargetWithDamageIndex();

            if (targetVital != null)
            {
                if (!ContainsContinuousCoroutine(targetVital))
                {
                    Coroutine coroutine = StartXCoroutine(ProcessContinuousApply(duration, targetVital));
                    // The entry is added after StartXCoroutine returns. The coroutine always
                    // yields first, so its own RemoveContinuousCoroutine cannot run before this
                    // add.
                    AddContinuousCoroutine(targetVital.SID, coroutine);
                }
                else
                {
                    Log.Error("Attack Area Entity:: StartContinuousApply(). failed to 'apply'. m_continuousCoroutine is not null. {0}", HitmarkName.ToLogString());
                }
            }
            else
            {
                Log.Error("타겟 공격을 할 수 없습니다. 타겟이 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
            }
        }

        private void StopContinuousApply()
        {
            // Every handle is stopped before the list is cleared, so no run keeps going without
            // its entry.
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                StopXCoroutine(ref coroutines[i].coroutine);
            }
            coroutines.Clear();
        }

        /// <summary>
        /// 연속 공격 처리 코루틴
        /// </summary>
        protected IEnumerator ProcessContinuousApply(float duration, Vital targetVital)
        {
            float intervalTime = GetInterval(duration);
            float elapsedTime = 0;

            if (DataHitmark.DelayTime > 0)
            {
                yield return new WaitForSeconds(DataHitmark.DelayTime);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            var intervalWait = new WaitForSeconds(intervalTime);

            // A negative duration loops until StopContinuousApply. In that case the entry is
            // removed by that clear, not by the line at the end.
            if (duration < 0)
            {
                while (true)
                {
                    ResetIntervalDamageIndex();
                    Apply(targetVital);
                    yield return intervalWait;
                }
            }
            else
            {
                // With duration 1 and interval 0.25 the target is hit at elapsed 0, 0.25, 0.5 and
                // 0.75, four hits, before the loop exits.
                while (duration > elapsedTime)
                {
                    ResetIntervalDamageIndex();
                    Apply(targetVital);
                    yield return intervalWait;
                    elapsedTime += intervalTime;
                }
            }

            // Dropping the entry lets the same target start a new continuous run later.
            RemoveContinuousCoroutine(targetVital.SID);
        }

        /// <summary>
        /// 연속 코루틴 포함 여부 확인
        /// </summary>
        private bool ContainsContinuousCoroutine(Vital targetVital)
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                if (coroutines[i].SID == targetVital.SID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 연속 코루틴 추가
        /// </summary>
        private void AddContinuousCoroutine(SID sid, Coroutine coroutine)
        {
            var data = new ContinuousCoroutine();
            data.SID = sid;
            data.coroutine = coroutine;
            coroutines.Add(data);
        }

        /// <summary>
        /// 연속 코루틴 제거
        /// </summary>
        private void RemoveContinuousCoroutine(SID sid)
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                if (coroutines[i].SID == sid)
                {
                    coroutines.RemoveAt(i);
                    // Stopping at the first match is enough because StartContinuousApply never
                    // adds a second entry for one SID.
                    break;
                }
            }
        }
    }
}
