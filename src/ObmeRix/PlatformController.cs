/*
 * Moves a 2D platform along world-space waypoints and carries tagged passengers with it.
 * AutoSetting turns the local waypoint offsets into world positions and snaps the platform onto
 * the first one. Each FixedUpdate, once the start and pause timers have passed, TryMovePlatform
 * eases toward the next waypoint and returns the step's displacement. CalculatePassengerMovement
 * raycasts from the refreshed origins and records a displacement for each passenger hit.
 * MovePassengers hands these to each passenger's PhysicsController, once before and once after the
 * platform translates. On reaching a waypoint the index advances, looping round the path or, when
 * IsCyclic, reversing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class PlatformController : RaycastController
    {
        public LayerMask PassengerMask;
        public GameTags PassengerTag;
        /// <summary>
        /// Offsets from the platform's position at AutoSetting time. AutoSetting ignores a null or
        /// empty array and leaves the world waypoints as they were.
        /// </summary>
        public Vector3[] LocalWaypoints;

        [SerializeField]
        private Vector3[] m_globalWaypoints;
        public float MoveSpeed;
        public bool IsCyclic;
        public float FirstMoveWaitTime;
        public float NextMoveWaitTime;
        /// <summary>
        /// Overwritten by CalculatePassengerMovement whenever a passenger is hit, holding the
        /// vertical push computed last.
        /// </summary>
        public float pushY;

        // To make platform ease between up and down movement.
        [Range(0f, 2f)]
        public float EaseAmount;

        [SerializeField]
        private int m_fromWaypointIndex;
        [SerializeField]
        private float m_percentBetweenWaypoints;
        [SerializeField]
        private float m_firstMoveTime;
        [SerializeField]
        private float m_nextMoveTime;

        public List<PassengerMovement> PassengerMovements;
        public Dictionary<Transform, PhysicsController> PassengerDictionary;

        //----------------------------------------------------------------------------------------------------------------------
        #region MonoBehaviour

        private void FixedUpdate()
        {
            // The start-delay gate applies only when a start time was set. Otherwise the stored
            // zero skips the check.
            if (!Mathf.Approximately(0f, m_firstMoveTime))
            {
                if (Time.time < m_firstMoveTime)
                {
                    return;
                }
            }

            if (Time.time < m_nextMoveTime)
            {
                return;
            }

            // Refreshes the ray origins to the platform's current position before any passenger
            // ray is cast.
            UpdateRaycastOrigins();

            Vector3 velocity = Vector3.zero;
            if (TryMovePlatform(ref velocity))
            {
                CalculatePassengerMovement(velocity);
                // Passengers flagged MoveBeforePlatform get their velocity before the platform
                // translates. The remaining passengers get theirs after it.
                MovePassengers(true);
                transform.Translate(velocity);
                MovePassengers(false);

                if (m_percentBetweenWaypoints >= 1)
                {
                    m_percentBetweenWaypoints = 0;

                    m_fromWaypointIndex++;
                    // Caps the index at the array length, and TryMovePlatform's modulo turns that
                    // cap into 0. A non-cyclic platform with A, B, C therefore runs A→B, B→C, C→A
                    // and repeats.
                    m_fromWaypointIndex = Mathf.Min(m_fromWaypointIndex, m_globalWaypoints.Length);
                    if (IsCyclic)
                    {
                        // Arriving at the last waypoint resets the index and reverses the array.
                        // With A, B, C the legs run A→B, B→C, then C→B, B→A on the reversed array,
                        // and so on.
                        if (m_fromWaypointIndex >= m_globalWaypoints.Length - 1)
                        {
                            m_fromWaypointIndex = 0;
                            System.Array.Reverse(m_globalWaypoints);
                        }
                    }

                    // The pause applies at every arrival, including turnarounds.
                    m_nextMoveTime = Time.time + NextMoveWaitTime;
                }
            }
        }

        #endregion MonoBehaviour
        //----------------------------------------------------------------------------------------------------------------------

        public override void AutoSetting()
        {
            if (LocalWaypoints == null)
            {
                return;
            }

            if (LocalWaypoints.Length == 0)
            {
                return;
            }

            m_globalWaypoints = new Vector3[LocalWaypoints.Length];
            for (int i = 0; i < LocalWaypoints.Length; ++i)
            {
                // Example: a platform at (10, 0) with offsets (0, 0) and (0, 5) gives world
                // waypoints (10, 0) and (10, 5).
                m_globalWaypoints[i] = LocalWaypoints[i] + transform.position;
            }

            // Starting on the first waypoint matches the from-index 0 that TryMovePlatform begins
            // with.
            transform.position = m_globalWaypoints[0];
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Created here so MovePassengers and the dictionary lookup have non-null collections
            // before the first move.
            PassengerMovements = new List<PassengerMovement>();
            PassengerDictionary = new Dictionary<Transform, PhysicsController>();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (!Mathf.Approximately(0f, FirstMoveWaitTime))
            {
                // Stores an absolute time that FixedUpdate compares against Time.time.
                m_firstMoveTime = Time.time + FirstMoveWaitTime;
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        private float Ease(float x)
        {
            // The exponent is EaseAmount + 1, so 0 gives a linear leg and larger values slow the
            // start and end. Example: x = 0.25 with EaseAmount 1 gives 0.0625 / (0.0625 + 0.5625)
            // = 0.1. An x of 0.5 always maps to 0.5.
            float a = EaseAmount + 1;
            return Mathf.Pow(x, a) / (Mathf.Pow(x, a) + Mathf.Pow(1 - x, a));
        }

        private bool TryMovePlatform(ref Vector3 velocity)
        {
            if (m_globalWaypoints == null)
            {
                return false;
            }

            if (m_globalWaypoints.Length == 0)
            {
                return false;
            }

            // Normalises the index, including the length value FixedUpdate may have stored, before
            // picking the target waypoint.
            m_fromWaypointIndex %= m_globalWaypoints.Length;
            int toWaypointIndex = (m_fromWaypointIndex + 1) % m_globalWaypoints.Length;
            float distanceBetweenWaypoints = Vector3.Distance(m_globalWaypoints[m_fromWaypointIndex], m_globalWaypoints[toWaypointIndex]);
            // Advances by the distance travelled divided by the leg length. Example:
            // Time.deltaTime 0.02 inside FixedUpdate, MoveSpeed 5 and a leg of 10 give 0.01 per
            // step, so the leg takes 100 steps.
            m_percentBetweenWaypoints += Time.deltaTime * MoveSpeed / distanceBetweenWaypoints;
            m_percentBetweenWaypoints = Mathf.Clamp01(m_percentBetweenWaypoints);
            float easedPercentBetweenWaypoints = Ease(m_percentBetweenWaypoints);

            Vector3 newPos = Vector3.Lerp(m_globalWaypoints[m_fromWaypointIndex], m_globalWaypoints[toWaypointIndex], easedPercentBetweenWaypoints);

            // This is a per-step displacement, not a per-second speed. It is what gets passed to
            // Translate and used for the passengers.
            velocity = newPos - transform.position;
            return true;
        }

        private void MovePassengers(bool beforeMovePlatform)
        {
            foreach (var passenger in PassengerMovements)
            {
                // Looks up and caches the passenger's PhysicsController. Transforms without one
                // are skipped and looked up again on later steps.
                if (!PassengerDictionary.ContainsKey(passenger.PassengerTransform))
                {
                    PhysicsController controller = passenger.PassengerTransform.GetComponent<PhysicsController>();
                    if (controller == null)
                    {
                        continue;
                    }

                    PassengerDictionary.Add(passenger.PassengerTransform, controller);
                }

                if (passenger.MoveBeforePlatform == beforeMovePlatform)
                {
                    // Only entries whose MoveBeforePlatform matches this call are applied, so
                    // across the two calls each passenger is moved once per step.
                    PassengerDictionary[passenger.PassengerTransform].SetAdditionalVelocity(passenger.Velocity);
                }
            }
        }

        private void CalculatePassengerMovement(Vector3 velocity)
        {
            // Each transform is pushed at most once per step. The first pass to hit it wins, in
            // the order: vertical, horizontal, then riders on top.
            HashSet<Transform> movedPlayers = new HashSet<Transform>();
            // A fresh list each step, so entries from the previous step never carry over.
            PassengerMovements = new List<PassengerMovement>();

            float directionX = Mathf.Sign(velocity.x);
            float directionY = Mathf.Sign(velocity.y);

            if (velocity.y != 0f)
            {
                // Adds skinWidth to the travel so rays reach passengers within a skin's width of
                // the moving edge.
                float rayLength = Mathf.Abs(velocity.y) + skinWidth;
                for (int i = 0; i < verticalRayCount; ++i)
                {
                    Vector2 rayOrigin = (directionY == -1f ? raycastOrigins.bottomLeft : raycastOrigins.topLeft);
                    rayOrigin += Vector2.right * (verticalRaySpacing * i);
                    RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, Vector2.up * directionY, rayLength, PassengerMask);

                    for (int j = 0; j < hits.Length; ++j)
                    {
                        RaycastHit2D hit = hits[j];
                        if (!CompareTag(hit.collider))
                        {
                            continue;
                        }

                        // Zero-distance hits are skipped, which includes colliders already
                        // overlapping the ray start.
                        if (hit.distance == 0)
                        {
                            continue;
                        }

                        if (movedPlayers.Contains(hit.transform))
                        {
                            continue;
                        }

                        movedPlayers.Add(hit.transform);

                        // Only a platform moving up carries passengers sideways with it. One
                        // moving down only pushes them down.
                        float pushX = (directionY == 1f ? velocity.x : 0);
                        // Subtracts the gap between the edge and the passenger. Example: moving up
                        // 0.5 with skinWidth 0.015 and a hit at 0.2 gives pushY = 0.5 - 0.185 =
                        // 0.315.
                        pushY = velocity.y - (hit.distance - skinWidth) * directionY;

                        // Moving up marks the passenger as standing on the platform. Every hit in
                        // this pass is moved before the platform.
                        AddPassengerMovement(hit.transform, new Vector3(pushX, pushY), directionY == 1, true);
                    }
                }
            }

            if (velocity.x != 0f)
            {
                float rayLength = Mathf.Abs(velocity.x) + skinWidth;
                for (int i = 0; i < horizontalRayCount; ++i)
                {
                    Vector2 rayOrigin = (directionX == -1f ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight);
                    rayOrigin += Vector2.up * (horizontalRaySpacing * i);
                    RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, Vector2.right * directionX, rayLength, PassengerMask);
                    for (int j = 0; j < hits.Length; ++j)
                    {
                        RaycastHit2D hit = hits[j];
                        if (!CompareTag(hit.collider))
                        {
                            continue;
                        }

                        if (hit.distance == 0)
                        {
                            continue;
                        }

                        if (movedPlayers.Contains(hit.transform))
                        {
                            continue;
                        }

                        movedPlayers.Add(hit.transform);
                        // Same gap subtraction as the vertical pass, applied horizontally. The
                        // pushY of -skinWidth nudges the pushed passenger slightly downward.
                        float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                        pushY = -skinWidth;

                        AddPassengerMovement(hit.transform, new Vector3(pushX, pushY), false, true);
                    }
                }
            }

            // When the platform moves down or purely sideways, the vertical pass does not cast
            // upward. Short upward rays from the top edge find riders instead and carry them by
            // the full step after the platform moves.
            if (directionY == -1f || (velocity.y == 0f && velocity.x != 0f))
            {
                // Two skin widths reach only just above the top edge, so only passengers resting
                // on it are caught.
                float rayLength = skinWidth * 2f;

                for (int i = 0; i < verticalRayCount; ++i)
                {
                    Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
                    RaycastHit2D[] hits = Physics2D.RaycastAll(rayOrigin, Vector2.up, rayLength, PassengerMask);
                    for (int j = 0; j < hits.Length; ++j)
                    {
                        RaycastHit2D hit = hits[j];
                        if (!CompareTag(hit.collider))
                        {
                            continue;
                        }
                        if (hit.distance == 0)
                        {
                            continue;
                        }

                        if (movedPlayers.Contains(hit.transform))
                        {
                            continue;
                        }

                        movedPlayers.Add(hit.transform);

                        float pushX = velocity.x;
                        pushY = velocity.y;

                        AddPassengerMovement(hit.transform, new Vector3(pushX, pushY), true, false);
                    }
                }
            }
        }

        private void AddPassengerMovement(Transform hitTransform, Vector3 velocity, bool standingOnPlatform, bool moveBeforePlatform)
        {
            PassengerMovement passenger = new PassengerMovement
            {
                PassengerTransform = hitTransform,
                Velocity = velocity,
                StandingOnPlatform = standingOnPlatform,
                MoveBeforePlatform = moveBeforePlatform
            };
            PassengerMovements.Add(passenger);
        }

        private bool CompareTag(Collider2D collider)
        {
            if (collider == null)
            {
                return false;
            }

            // A null collider never matches. Otherwise GameTag decides against PassengerTag.
            return GameTag.CompareTag(collider, PassengerTag);
        }

        public struct PassengerMovement
        {
            public Transform PassengerTransform;
            public Vector3 Velocity;
            public bool StandingOnPlatform;
            public bool MoveBeforePlatform;
        }
    }
}
