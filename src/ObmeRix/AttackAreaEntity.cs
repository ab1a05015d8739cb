/*
 * Applies a hitmark's damage to every Vital inside a box or circle area, in one of three hit modes
 * chosen by DataHitmark.HitType. Single mode queries the area once and applies damage immediately.
 * Continuous mode repeats that query on a timed coroutine. Collision mode turns on a trigger
 * collider and applies damage to whatever enters it on each physics step. Two lists carry the
 * state shared by all paths: detected candidates (from area queries or trigger entries) and Vitals
 * already hit, which stops a target from being damaged twice until that list is cleared. Release
 * and OnDisabled stop the coroutines and reset this state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 영역 공격 히트마크 컴포넌트 - 박스 또는 원형 영역을 감지하여 공격
    /// AttackEntity를 상속하여 박스(Box) 또는 원형(Circle) 타입의 충돌 감지 영역을 통한 공격을 처리합니다.
    /// </summary>
    public class AttackAreaEntity : AttackEntity
    {
        /// <summary>
        /// Only one of the two colliders is set up, matching the hitmark's AreaType. Both stay
        /// disabled except while the Collision-mode coroutine runs.
        /// </summary>
        [SerializeField] private BoxCollider2D colliderBox = null;
        [SerializeField] private CircleCollider2D colliderCircle = null;

        /// <summary>
        /// Last scaled area size computed by DetectVitalsInArea. It is stored but only read within
        /// that same call.
        /// </summary>
        private Vector2 m_boxSize;
        /// <summary>
        /// Copied from the collider's 2D offset (z becomes 0) and added to position, so area
        /// queries centre on the same spot as the collider.
        /// </summary>
        private Vector3 m_offset;
        private float m_radius;

        private Coroutine _continuousCoroutine;
        private Coroutine _collisionCoroutine;
        private Coroutine _delayExecuteCoroutine;

        /// <summary>
        /// Candidates for the next Apply. Filled by area queries and trigger entries, with
        /// duplicates skipped.
        /// </summary>
        private List<Vital> detectedTargetVitals = new List<Vital>();
        /// <summary>
        /// Vitals already damaged in the current hit window. AttackToDetectedTargets skips anything
        /// listed here.
        /// </summary>
        private List<Vital> attackedTargetVitals = new List<Vital>();

        public override void AutoGetComponents()
        {
            colliderBox = GetComponent<BoxCollider2D>();
            colliderCircle = GetComponent<CircleCollider2D>();
        }

        public override void AutoAddComponents()
        {
            // A collider is added only when none is assigned, the area type matches and the
            // configured size is non-zero. A zero-sized area therefore gets no collider at all.
            if (colliderBox == null && DataHitmark.AreaType == HitmarkAreaTypes.Box && !DataHitmark.BoxSize.IsZero())
            {
                colliderBox = gameObject.AddComponent<BoxCollider2D>();
            }

            if (colliderCircle == null && DataHitmark.AreaType == HitmarkAreaTypes.Circle && !DataHitmark.CircleRadius.IsZero())
            {
                colliderCircle = gameObject.AddComponent<CircleCollider2D>();
            }
        }

        public override void AutoSetting()
        {
            // Pushes the configured size onto an existing collider without creating one.
            if (colliderBox != null && DataHitmark.AreaType == HitmarkAreaTypes.Box && !DataHitmark.BoxSize.IsZero())
            {
                colliderBox.size = DataHitmark.BoxSize;
            }

            if (colliderCircle != null && DataHitmark.AreaType == HitmarkAreaTypes.Circle && !DataHitmark.CircleRadius.IsZero())
            {
                colliderCircle.radius = DataHitmark.CircleRadius;
            }
        }

        protected override void OnDisabled()
        {
            // Stops all three coroutines and disables the colliders, so no delayed or repeating
            // hit can fire while the object is inactive.
            base.OnDisabled();
            StopDelayExecute();
            StopCollisionApply();
            StopContinuousApply();
            SetColliderEnabled(false);
        }

        public override void Initialize()
        {
            base.Initialize();

            // A missing or unnamed hitmark skips collider setup entirely, which leaves any
            // collider untouched.
            if (DataHitmark == null || DataHitmark.Name == HitmarkNames.None)
            {
                return;
            }

            // The hit object takes its layer from the owner, or from the projectile when there is
            // no owner, so its trigger collides with the same layers as its source.
            RefreshGameObjectLayer();
            LoadBoxCollider();
            LoadCircleCollider();
            // Colliders are made triggers and then left disabled. Only the Collision-mode
            // coroutine turns them on.
            SetColliderTrigger(true);
            SetColliderEnabled(false);
        }

        private void RefreshGameObjectLayer()
        {
            if (Owner != null)
            {
                gameObject.layer = Owner.gameObject.layer;
            }
            else if (Projectile != null)
            {
                gameObject.layer = Projectile.gameObject.layer;
            }
        }

        private void LoadBoxCollider()
        {
            if (DataHitmark.AreaType != HitmarkAreaTypes.Box)
            {
                return;
            }

            if (DataHitmark.BoxSize.IsZero())
            {
                return;
            }

            // Uses a collider already on the object before adding a new one, so repeated
            // Initialize calls do not stack colliders.
            if (colliderBox == null)
            {
                colliderBox = GetComponent<BoxCollider2D>();
                if (colliderBox == null)
                {
                    colliderBox = gameObject.AddComponent<BoxCollider2D>();
                }
            }

            if (colliderBox != null)
            {
                colliderBox.size = DataHitmark.BoxSize;
                // The offset is read after sizing, so it reflects whatever the collider was
                // authored with.
                m_offset = colliderBox.offset;
            }
        }

        private void LoadCircleCollider()
        {
            if (DataHitmark.AreaType != HitmarkAreaTypes.Circle)
            {
                return;
            }

            if (DataHitmark.CircleRadius.IsZero())
            {
                return;
            }

            if (colliderCircle == null)
            {
                colliderCircle = GetComponent<CircleCollider2D>();
                if (colliderCircle == null)
                {
                    colliderCircle = gameObject.AddComponent<CircleCollider2D>();
                }
            }

            if (colliderCircle != null)
            {
                colliderCircle.radius = DataHitmark.CircleRadius;
                // When both loaders run, the circle's offset wins. In practice only one runs,
                // because each returns early for the other area type.
                m_offset = colliderCircle.offset;
            }
        }

        protected void SetColliderEnabled(bool enabled)
        {
            if (colliderBox != null)
            {
                colliderBox.enabled = enabled;
            }

            if (colliderCircle != null)
            {
                colliderCircle.enabled = enabled;
            }
        }

        protected void SetColliderTrigger(bool isTrigger)
        {
            if (colliderBox != null)
            {
                colliderBox.isTrigger = isTrigger;
            }

            if (colliderCircle != null)
            {
                colliderCircle.isTrigger = isTrigger;
            }
        }

        /// <summary>
        /// 트리거 진입 시 바이탈 감지 (Continuous/Collision 공격용)
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Entry is filtered by DamageLayer, so only damageable Vitals become candidates. Exit
            // below looks up without that filter.
            Vital targetVital = VitalManager.Instance.Find(collision, DamageLayer);
            if (targetVital != null)
            {
                AddDetectedVitalInArea(targetVital);
            }
        }

        /// <summary>
        /// 트리거 종료 시 바이탈 제거
        /// </summary>
        private void OnTriggerExit2D(Collider2D collision)
        {
            Vital targetVital = VitalManager.Instance.Find(collision);
            if (targetVital != null)
            {
                // Removing the Vital from the attacked list as well means a target that leaves and
                // re-enters can be hit again in Collision mode.
                RemoveVitalInArea(targetVital);
                RemoveAttackedVital(targetVital);
            }
        }

        public override void Activate()
        {
            base.Activate();

            switch (DataHitmark.HitType)
            {
                case AttackHitTypes.Single:
                    // Single mode runs detect, apply, clear and deactivate in one call, with no
                    // coroutine.
                    DetectVitalsInArea();
                    Apply();
                    ClearVitalInArea();
                    Deactivate();
                    break;
                case AttackHitTypes.Continuous:
                    float duration = GetDuration();
                    StartContinuousApply(duration);
                    break;
                case AttackHitTypes.Collision:
                    // Collision mode plays its effects once here. Apply skips them for this type,
                    // so they do not repeat on every physics step.
                    SpawnAttackVFX(position);
                    PlayAttackSFX();

                    float colDuration = GetDuration();
                    // The interval is derived from the duration. Zero selects the collision
                    // coroutine that never clears the attacked list.
                    float interval = GetInterval(colDuration);
                    StartCollisionApply(colDuration, interval);
                    break;
                default:
                    if (DataHitmark.Name == HitmarkNames.None)
                    {
                        Log.Error("DataHitmark가 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
                    }
                    else
                    {
                        Log.Error("HitType이 설정되지 않았습니다. {0}", HitmarkName.ToLogString());
                    }
                    break;
            }
        }

        public override bool Apply()
        {
            // Damages the new candidates and self-damage first, then runs OnApply and the effects.
            // The result is true whether or not anything was hit.
            base.Apply();

            AttackToDetectedTargets();

            if (DataHitmark.IsDamageSelf)
            {
                // Self-damage reads Owner.MyVital and also uses ChargeRate.
                TryAttackToTarget(Owner.MyVital, ChargeRate);
            }

            OnApply();

            if (DataHitmark.HitType != AttackHitTypes.Collision)
            {
                SpawnAttackVFX(position);
                PlayAttackSFX();
            }

            return true;
        }

        /// <summary>
        /// Detects and applies, but leaves both lists filled. A later Execute before Release will
        /// not hit the same Vitals again.
        /// </summary>
        public override bool Execute()
        {
            DetectVitalsInArea();
            return Apply();
        }

        public override void Release()
        {
            base.Release();

            // The delayed-execute coroutine is not stopped here, only in OnDisabled.
            StopContinuousApply();
            StopCollisionApply();
            ClearVitalInArea();
            ClearAttackedVital();

            // Only Collision mode ever enables the colliders, so only it needs them switched off
            // again.
            if (DataHitmark != null && DataHitmark.HitType == AttackHitTypes.Collision)
            {
                SetColliderEnabled(false);
            }
        }

        private void AttackToDetectedTargets()
        {
            if (detectedTargetVitals.Count == 0)
            {
                return;
            }

            // Sorting by distance from position makes the nearest targets receive their hit first.
            if (detectedTargetVitals.Count > 1)
            {
                detectedTargetVitals.SortByDistance(position);
            }

            for (int i = 0; i < detectedTargetVitals.Count; i++)
            {
                Vital targetVital = detectedTargetVitals[i];
                // Each target is marked right after its hit, so a Vital listed twice, or detected
                // again in a later step, is not damaged twice.
                if (!ContainsAttackedVital(targetVital))
                {
                    ApplyWithAttackMethod(targetVital);
                    AddAttackedVital(targetVital);
                }
            }
        }

        # region 영역 감지

        private void DetectVitalsInArea()
        {
            Vital[] vitals = null;

            // The extension is a multiplier. For example, BoxSize (2, 1) with extension 1.5
            // queries a (3, 1.5) box, and radius 2 with extension 1.5 queries radius 3.
            float areaExtension = GetAreaExtension();

            if (DataHitmark.AreaType == HitmarkAreaTypes.Box)
            {
                if (DataHitmark.BoxSize.IsZero())
                {
                    // The error is only logged. The query still runs with the zero-sized area.
                    Log.Error("영역공격의 영역이 설정되지 않았습니다. {0}, {1}", DataHitmark.Name.ToLogString(), this.GetHierarchyPath());
                }

                m_boxSize = DataHitmark.BoxSize * areaExtension;

                vitals = VitalManager.Instance.FindInArea(position + m_offset, m_boxSize, DamageLayer);
            }
            else if (DataHitmark.AreaType == HitmarkAreaTypes.Circle)
            {
                if (DataHitmark.CircleRadius.IsZero())
                {
                    Log.Error("영역공격의 영역이 설정되지 않았습니다. {0}, {1}", DataHitmark.Name.ToLogString(), this.GetHierarchyPath());
                }

                m_radius = DataHitmark.CircleRadius * areaExtension;

                vitals = VitalManager.Instance.FindInArea(position + m_offset, m_radius, DamageLayer);
            }
            else
            {
                Log.Error("영역공격의 영역종류가 설정되지 않았습니다. {0}, {1}", DataHitmark.Name.ToLogString(), this.GetHierarchyPath());
            }

            // Reached with null only when the area type is neither Box nor Circle, or when
            // FindInArea returns null.
            if (vitals == null)
            {
                return;
            }

            for (int i = 0; i < vitals.Length; i++)
            {
                // New results are appended to earlier candidates, including ones added by trigger
                // entries, not replacing them.
                if (!detectedTargetVitals.Contains(vitals[i]))
                {
                    detectedTargetVitals.Add(vitals[i]);
                }
            }
        }

        private void AddDetectedVitalInArea(Vital targetVital)
        {
            if (!detectedTargetVitals.Contains(targetVital))
            {
                detectedTargetVitals.Add(targetVital);
            }
        }

        private void RemoveVitalInArea(Vital targetVital)
        {
            if (detectedTargetVitals.Contains(targetVital))
            {
                detectedTargetVitals.Remove(targetVital);
            }
        }

        private void ClearVitalInArea()
        {
            detectedTargetVitals.Clear();
        }

        private bool ContainsAttackedVital(Vital targetVital)
        {
            return attackedTargetVitals.Contains(targetVital);
        }

        private void AddAttackedVital(Vital targetVital)
        {
            if (!attackedTargetVitals.Contains(targetVital))
            {
                attackedTargetVitals.Add(targetVital);
            }
        }

        private void RemoveAttackedVital(Vital targetVital)
        {
            if (attackedTargetVitals.Contains(targetVital))
            {
                attackedTargetVitals.Remove(targetVital);
            }
        }

        private void ClearAttackedVital()
        {
            attackedTargetVitals.Clear();
        }

        private float GetAreaExtension()
        {
            // Without an owner there are no stats to read, so the area keeps its configured size.
            if (Owner != null)
            {
                if (AttackMethod.IsAttack())
                {
                    // For attack, skill and dash methods the stat value itself is the multiplier,
                    // so a stat of 1.2 means 120% size.
                    return Owner.statSystem.FindValue(StatNames.AttackAreaExtension);
                }
                else if (AttackMethod.IsSkill())
                {
                    return Owner.statSystem.FindValue(StatNames.SkillAreaExtension);
                }
                else if (AttackMethod.IsDashAttack())
                {
                    return Owner.statSystem.FindValue(StatNames.DashAreaExtension);
                }
                else if (HitmarkName == HitmarkNames.DeadlyPoisonExplosion)
                {
                    // The poison explosion stat is a bonus added to 1. For example, 0.3 gives a
                    // 1.3 multiplier.
                    return 1f + Owner.statSystem.FindValue(StatNames.DeadlyPoisonExplosionRange);
                }
            }

            return 1f;
        }

        #endregion

        #region 지속시간 공격

        /// <summary>
        /// 연속 공격 시작
        /// </summary>
        private void StartContinuousApply(float duration)
        {
            // A zero duration or an already-running continuous attack only logs an error, so
            // Activate leaves the hitmark active without hitting.
            if (!duration.IsZero())
            {
                if (_continuousCoroutine == null)
                {
                    float interval = GetInterval(duration);
                    _continuousCoroutine = StartXCoroutine(ProcessContinuousApply(duration, interval));
                }
                else
                {
                    Log.Error("연속적인 공격을 시작할 수 없습니다. 이미 시작된 연속 공격이 있습니다. {0}", HitmarkName.ToLogString());
                }
            }
            else
            {
                Log.Error("연속적인 공격을 시작할 수 없습니다. 지속시간이 0입니다. {0}", HitmarkName.ToLogString());
            }
        }

        private void StopContinuousApply()
        {
            StopXCoroutine(ref _continuousCoroutine);
        }

        protected IEnumerator ProcessContinuousApply(float duration, float intervalTime)
        {
            WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
            WaitForSeconds waitInterval = new WaitForSeconds(intervalTime);
            // The first tick waits one frame after start.
            yield return waitFrame;

            float elapsedTime = 0f;
            while (true)
            {
                // Ends the loop once the stored handle is cleared, deactivating on the way out.
                if (_continuousCoroutine == null)
                {
                    Deactivate();
                    _continuousCoroutine = null;
                    yield break;
                }

                // A duration of zero or less never satisfies this test, so such a loop only ends
                // when stopped.
                if (0 < duration && duration <= elapsedTime)
                {
                    Deactivate();
                    _continuousCoroutine = null;
                    yield break;
                }

                // Called before every tick. Its effect is defined in the base class.
                ResetIntervalDamageIndex();

                DetectVitalsInArea();
                // Damage is applied a frame after detection, not in the same frame.
                yield return waitFrame;
                Apply();
                ClearVitalInArea();
                // Both lists are emptied each tick, so the same Vital can be hit once per
                // interval. With duration 1 and interval 0.25 there are ticks at 0, 0.25, 0.5 and
                // 0.75; elapsed then reaches 1 and the top check ends the loop.
                ClearAttackedVital();

                yield return waitInterval;
                // Elapsed time advances by whole intervals, not real time, so a long frame does
                // not shorten the attack.
                if (0 < duration)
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
        #endregion

        #region 충돌체 공격

        private void StartCollisionApply(float duration, float intervalTime)
        {
            if (!duration.IsZero())
            {
                if (!intervalTime.IsZero())
                {
                    // Chooses the overload that periodically clears the attacked list. A zero
                    // interval uses the one that never clears it.
                    _collisionCoroutine = StartXCoroutine(ProcessCollisionApply(duration, intervalTime));
                }
                else
                {
                    _collisionCoroutine = StartXCoroutine(ProcessCollisionApply(duration));
                }
            }
            else
            {
                Log.Error("충돌 영역 공격을 시작할 수 없습니다. 지속시간이 0입니다. {0}", HitmarkName.ToLogString());
            }
        }

        private void StopCollisionApply()
        {
            StopXCoroutine(ref _collisionCoroutine);
        }

        protected IEnumerator ProcessCollisionApply(float duration)
        {
            WaitForFixedUpdate waitFixedUpdate = new WaitForFixedUpdate();

            float elapsedTime = 0f;
            // The collider starts off and is enabled only after a physics step, so trigger entries
            // are gathered from that point on.
            SetColliderEnabled(false);
            yield return waitFixedUpdate;

            SetColliderEnabled(true);
            // OnApply runs once at start, in addition to once per Apply call in the loop.
            OnApply();

            while (duration > elapsedTime)
            {
                yield return waitFixedUpdate;
                // Runs every physics step. Without an interval, each Vital is hit once while it
                // stays inside, and again only after it exits and re-enters.
                Apply();
                // Elapsed time uses the fixed timestep. With duration 0.5 and a 0.02 step the loop
                // runs about 25 steps.
                elapsedTime += Time.fixedDeltaTime;
            }

            Deactivate();
            _collisionCoroutine = null;
        }

        protected IEnumerator ProcessCollisionApply(float duration, float interval)
        {
            WaitForFixedUpdate waitFixedUpdate = new WaitForFixedUpdate();

            float elapsedTime = 0f;
            SetColliderEnabled(false);
            yield return waitFixedUpdate;

            SetColliderEnabled(true);
            OnApply();

            while (duration > elapsedTime)
            {
                yield return waitFixedUpdate;
                Apply();

                elapsedTime += Time.fixedDeltaTime;

                // When elapsed passes the interval, the attacked list is cleared so everyone
                // inside can be hit again. Elapsed restarts, and duration is reduced by the
                // interval so it tracks the time left. With duration 1 and interval 0.3 this
                // happens three times, leaving 0.1 for a final stretch without another reset.
                if (elapsedTime > interval)
                {
                    ClearAttackedVital();
                    elapsedTime = 0f;
                    duration -= interval;
                }
            }

            // Reached only after the time has run out. A stop through StopCollisionApply skips
            // this Deactivate.
            Deactivate();
            _collisionCoroutine = null;
        }
        #endregion

        #region 딜레이 실행

        /// <summary>
        /// 일정 딜레이 이후에 공격을 실행합니다.
        /// </summary>
        /// <param name="delayTime"></param>
        public void StartDelayExecute(float delayTime)
        {
            // A delay close to zero executes immediately and synchronously instead of starting a
            // coroutine.
            if (!Mathf.Approximately(delayTime, 0f))
            {
                // If a delayed execute is already pending, the new request is dropped, and the
                // first delay still applies.
                if (_delayExecuteCoroutine == null)
                {
                    _delayExecuteCoroutine = StartXCoroutine(ProcessDelayExecute(delayTime));
                }
            }
            else
            {
                Execute();
            }
        }

        protected void StopDelayExecute()
        {
            StopXCoroutine(ref _delayExecuteCoroutine);
        }

        private IEnumerator ProcessDelayExecute(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            // The handle is cleared after Execute, so a StartDelayExecute call made during that
            // Execute is still ignored.
            Execute();
            _delayExecuteCoroutine = null;
        }
        #endregion
    }

}
