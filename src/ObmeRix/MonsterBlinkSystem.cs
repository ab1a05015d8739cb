/*
 * Decides whether a monster may teleport next to its current target, and where it should land.
 * TryBlink checks the cooldown, the Blink stat, forced movement and the grounding of both monster
 * and target, and it clears the stored destination. DetectNearbyEnemy then computes a destination
 * beside the target from ground raycasts. StartBlink moves the monster there and starts a
 * coroutine that blocks further blinks for CooldownTime seconds. Enabling the component cancels
 * any running cooldown.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class MonsterBlinkSystem : XBehaviour, IBlinkSystem
    {
        private const int TargetableGroundLayerMask = 256;

        public float CooldownTime = 5.0f;

        private MonsterCharacter _owner;
        private bool _isCooldown;
        private Coroutine _cooldownCoroutine;
        private Vector3 _targetPosition;

        protected override void OnInit()
        {
            base.OnInit();

            _owner = this.FindFirstParentCompnent<MonsterCharacter>();
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();

            StopBlink();
        }

        public bool TryBlink()
        {
            // Every condition is evaluated rather than returning early. The exception is the
            // target-grounded check, which runs only if every earlier check passed, so it is
            // skipped when TargetVital is null.
            bool result = true;

            _targetPosition = Vector3.zero;

            if (_owner == null)
            {
                Log.Error("Failed to blink. blink system`s owner is null. {0}", this.GetHierarchyPath());
                return false;
            }

            if (_isCooldown)
            {
                result = false;
            }

            if (_owner.statSystem != null)
            {
                // A missing Blink stat blocks blinking only when a stat system exists; with no
                // stat system this check is skipped.
                if (!_owner.statSystem.ContainsKey(StatNames.Blink))
                {
                    result = false;
                }
            }

            if (_owner.CheckAppliedAnyForceVelocity())
            {
                result = false;
            }

            if (!_owner.collisionController.IsGrounded)
            {
                result = false;
            }

            if (_owner.TargetVital == null)
            {
                result = false;
            }

            if (result && !_owner.TargetCharacter.collisionController.IsGrounded)
            {
                result = false;
            }

            return result;
        }
        public void ChangeBlink(BlinkNames blinkName)
        {
            // no-op
        }

        public void DetectNearbyEnemy()
        {
            Vector3 candidate = Vector3.zero;

            Character target = _owner.TargetVital.Owner;

            Vector2 size = _owner.boxCollider2D.size;
            Vector3 colliderOffset = _owner.boxCollider2D.offset;

            Vector3 pivot = target.position;
            float raycastX = size.x;
            float raycastY = size.y;

            // Ray lengths are the monster's full collider width and height. Example: a target at
            // x=10, a width of 2 and a wall hit to the left at x=9 give candidate x=11. With no
            // wall on either side, the target's own x is used.
            RaycastHit2D hit = Physics2D.Raycast(pivot, Vector2.left, raycastX, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                candidate.x = hit.point.x + raycastX;
            }
            else
            {
                hit = Physics2D.Raycast(pivot, Vector2.right, raycastX, TargetableGroundLayerMask);
                if (hit.collider != null)
                {
                    candidate.x = hit.point.x - raycastX;
                }
                else
                {
                    candidate.x = pivot.x;
                }
            }

            // Vertically, the destination sits one collider height above the ground found beneath
            // the target. For example, ground at y=0 and a height of 1.5 give y=1.5.
            hit = Physics2D.Raycast(pivot, Vector2.down, raycastY, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                candidate.y = hit.point.y + raycastY;
            }
            else
            {
                candidate.y = pivot.y;
            }

            // Subtracting the collider offset turns the desired collider centre into a transform
            // position.
            _targetPosition = candidate - colliderOffset;
        }
        public void StartBlink()
        {
            Blink();

            StartBlinkCooldown();
        }
        public void Blink()
        {
            // A zero destination is treated as "none computed", so the monster stays where it is.
            if (!VectorEx.IsZero(_targetPosition))
            {
                _owner.position = _targetPosition;
            }
        }
        public void StartBlinkCooldown()
        {
            if (_cooldownCoroutine == null)
            {
                _cooldownCoroutine = StartXCoroutine(ProcessCooldownTime());
                return;
            }

            // Reached when a cooldown is already running; the new request is dropped and logged.
            Log.Error("Failed to blink. cooldownCoroutine is not null. owner: {0}, isCooldown: {1}",
                _owner.Name.ToLogString(), _isCooldown);
        }

        public void StopBlink()
        {
            StopXCoroutine(ref _cooldownCoroutine);
            _isCooldown = false;
        }

        private IEnumerator ProcessCooldownTime()
        {
            _isCooldown = true;

            yield return new WaitForSeconds(CooldownTime);

            _isCooldown = false;

            _cooldownCoroutine = null;
        }
    }
}
