/*
 * Picks an attack target for the owning Character in two ways. A polling coroutine runs once a
 * second while the owner has no target and asks VitalManager for vitals inside the box, circle or
 * whole-world area chosen by DetectArea. The 2D trigger callbacks of the attached colliders take a
 * character as target when it enters and drop it when it leaves. Initialize reads the target mask
 * and type from Owner.DataCharacter, so it must run after OnInit has found Owner, and it restarts
 * polling, as do the player spawn and resurrection events. Lock and Unlock switch the colliders
 * off, or on for the DetectArea one, and CheckActive reports that state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace ObmeRix
{
    /// <summary>
    /// Character 객체 주변의 Vital를 탐색하여 공격 타겟으로 정함
    /// </summary>
    public class DetectSystem : XBehaviour, IDetectSystem
    {
        /// <summary>
        /// Box and Circle take the query size from the matching collider; World searches without an
        /// area and needs no collider.
        /// </summary>
        public enum Area
        {
            Box, Circle, World
        }

        public Character Owner;
        public Transform IndicatorToTarget;         // 적 방향 화살표
        public BoxCollider2D boxCollider2D;         // 적 인지용 
        public CircleCollider2D circleCollider2D;   // 적 인지용 

        /// <summary>
        /// Also decides which collider Unlock enables and which one CheckActive reads.
        /// </summary>
        public Area DetectArea;
        /// <summary>
        /// When true, a target leaving the trigger is kept; the exit callback returns before any
        /// lookup.
        /// </summary>
        public bool IsNotLosingTarget = false;
        /// <summary>
        /// Fires on each detection, from polling and from trigger entry, including re-entry of the
        /// character that is already the target.
        /// </summary>
        public OnDetectCallback OnDetectCallback;

        private LayerMask detectMask;
        private CharacterTypes detectCharacterType;
        /// <summary>
        /// Handle of the running ProcessDetect loop; StartDetect starts a new loop only while this
        /// is null, so at most one runs.
        /// </summary>
        private Coroutine _detectCoroutine;

        protected override void OnInit()
        {
            base.OnInit();

            Owner = this.FindFirstParentCompnent<Character>();
            // Both colliders are read from this same GameObject and either may be null, which the
            // Detect, Lock and Unlock methods check before use.
            boxCollider2D = GetComponent<BoxCollider2D>();
            circleCollider2D = GetComponent<CircleCollider2D>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_RESURRECTION, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_RESURRECTION, OnPlayerCharacterSpawned);
        }

        /// <summary>
        /// Stops any running loop before starting, so polling begins afresh after a spawn or
        /// resurrection.
        /// </summary>
        private void OnPlayerCharacterSpawned()
        {
            StopDetect();
            StartDetect();
        }

        public void Initialize()
        {
            // The mask filters the polling queries, while the character type filters the trigger
            // callbacks.
            detectMask = GameLayer.ConvertMask(Owner.DataCharacter.TargetMask);
            detectCharacterType = Owner.DataCharacter.TargetType;

            StopDetect();
            StartDetect();
        }

        /// <summary>
        /// Re-enables only the collider that matches DetectArea.
        /// </summary>
        public void ResetValues()
        {
            Unlock();
        }

        /// <summary>
        /// For World this is true whenever the object is active in the hierarchy; Box and Circle
        /// also need their collider enabled.
        /// </summary>
        public bool CheckActive()
        {
            if (ActiveInHierarchy)
            {
                if (DetectArea == Area.Box)
                {
                    return boxCollider2D.enabled;
                }
                else if (DetectArea == Area.Circle)
                {
                    return circleCollider2D.enabled;
                }
                else if (DetectArea == Area.World)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the colliders are disabled, so trigger callbacks stop and CheckActive turns false
        /// for Box and Circle; a polling loop already running is not stopped here.
        /// </summary>
        public void Lock()
        {
            if (circleCollider2D != null)
            {
                circleCollider2D.enabled = false;
            }
            if (boxCollider2D != null)
            {
                boxCollider2D.enabled = false;
            }
        }

        /// <summary>
        /// Enables the collider matching DetectArea and disables the other; with World both end up
        /// disabled.
        /// </summary>
        public void Unlock()
        {
            if (circleCollider2D != null)
            {
                if (DetectArea == Area.Circle)
                {
                    circleCollider2D.enabled = true;
                }
                else
                {
                    circleCollider2D.enabled = false;
                }
            }
            if (boxCollider2D != null)
            {
                if (DetectArea == Area.Box)
                {
                    boxCollider2D.enabled = true;
                }
                else
                {
                    boxCollider2D.enabled = false;
                }
            }
        }

        /// <summary>
        /// Each physics step shows the arrow only while the owner has a target and turns it toward
        /// that target, passing the owner's FacingRight.
        /// </summary>
        public void FixedUpdate()
        {
            if (IndicatorToTarget == null)
            {
                return;
            }

            if (Owner != null)
            {
                if (IndicatorToTarget.gameObject != null)
                {
                    IndicatorToTarget.gameObject.SetActive(Owner.TargetVital != null);
                }

                if (Owner.TargetVital != null)
                {
                    AngleEx.RotateImmediateToTarget(IndicatorToTarget, Owner.TargetVital.transform, Owner.FacingRight);
                }
            }
        }

        /// <summary>
        /// Colliders that CharacterManager cannot map to a Character, or characters of the wrong
        /// type, are ignored.
        /// </summary>
        protected void OnTriggerEnter2D(Collider2D collision)
        {
            Character targetCharacter = CharacterManager.Instance.Find(collision);
            if (targetCharacter == null)
            {
                return;
            }

            if (!CheckEqualCharacterType(targetCharacter.Type, detectCharacterType))
            {
                return;
            }

            // Polling is stopped before the new target is set; the loop would end on its own once
            // a target exists, but only at its next tick.
            if (Owner.TargetVital != targetCharacter.MyVital)
            {
                StopDetect();
                Owner.SetTargetVital(targetCharacter.MyVital);
            }

            if (OnDetectCallback != null)
            {
                OnDetectCallback.Invoke();
            }
        }

        /// <summary>
        /// The target is cleared only when the leaving character is the current target.
        /// </summary>
        protected void OnTriggerExit2D(Collider2D collision)
        {
            if (IsNotLosingTarget)
            {
                return;
            }

            Character targetCharacter = CharacterManager.Instance.Find(collision);
            if (targetCharacter == null)
            {
                return;
            }

            if (!CheckEqualCharacterType(targetCharacter.Type, detectCharacterType))
            {
                return;
            }

            if (Owner.TargetVital == targetCharacter.MyVital)
            {
                Owner.ResetTargetVital();
                StopDetect();
                // Polling restarts only while detection is active, so after Lock a Box or Circle
                // area stays idle until triggers or a restart bring a target.
                if (CheckActive())
                {
                    StartDetect();
                }
            }
        }

        /// <summary>
        /// None never matches; otherwise an exact match counts, and when the wanted type is Monster
        /// so do Elite, MidBoss and Boss. E.g. candidate Boss with target Monster returns true,
        /// while candidate Monster with target Boss returns false.
        /// </summary>
        private bool CheckEqualCharacterType(CharacterTypes candidate, CharacterTypes target)
        {
            if (candidate != CharacterTypes.None)
            {
                if (candidate == target)
                {
                    return true;
                }

                if (target == CharacterTypes.Monster)
                {
                    if (candidate == CharacterTypes.Elite)
                    {
                        return true;
                    }

                    if (candidate == CharacterTypes.MidBoss)
                    {
                        return true;
                    }

                    if (candidate == CharacterTypes.Boss)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void OnDetect()
        {
            if (OnDetectCallback != null)
            {
                OnDetectCallback.Invoke();
            }
        }

        public void StartDetect()
        {
            if (_detectCoroutine == null)
            {
                _detectCoroutine = StartXCoroutine(ProcessDetect());
            }
        }

        private void StopDetect()
        {
            StopXCoroutine(ref _detectCoroutine);
        }

        /// <summary>
        /// Runs DoDetect, waits one second and repeats while the owner exists and has no target,
        /// reusing one WaitForSeconds; at the end the handle is cleared so a later StartDetect can
        /// begin again.
        /// </summary>
        private IEnumerator ProcessDetect()
        {
            WaitForSeconds wait = new WaitForSeconds(1);

            while ((Owner != null) && (Owner.TargetVital == null))
            {
                DoDetect();
                yield return wait;
            }

            _detectCoroutine = null;
        }

        private void DoDetect()
        {
            switch (DetectArea)
            {
                case Area.Box:
                    DetectBox();
                    break;
                case Area.Circle:
                    DetectCircle();
                    break;
                case Area.World:
                    DetectWorld();
                    break;
            }
        }

        public void DetectBox()
        {
            if (boxCollider2D == null)
            {
                return;
            }

            // Searches vitals on detectMask around position, sized by the box collider.
            Vital[] targets = VitalManager.Instance.FindInArea(position, boxCollider2D.size, detectMask);
            if ((targets == null) || (targets.Length == 0))
            {
                return;
            }

            // Each non-null hit is passed to SetTargetVital in turn with one OnDetect per hit, so
            // three hits fire the callback three times and the last hit is the last one set.
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] != null)
                {
                    Owner.SetTargetVital(targets[i]);
                    OnDetect();
                }
            }
        }

        public void DetectCircle()
        {
            if (circleCollider2D == null)
            {
                return;
            }

            // Same search as the box case, sized by the circle radius.
            Vital[] targets = VitalManager.Instance.FindInArea(position, circleCollider2D.radius, detectMask);
            if ((targets == null) || (targets.Length == 0))
            {
                return;
            }

            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] != null)
                {
                    Owner.SetTargetVital(targets[i]);
                    OnDetect();
                }
            }
        }

        public void DetectWorld()
        {
            // Takes a single vital from the whole world on detectMask and leaves the target
            // unchanged when none is found.
            Vital target = VitalManager.Instance.FindInWorld(detectMask);
            if (target != null)
            {
                Owner.SetTargetVital(target);
                OnDetect();
            }
        }
    }
}
