/*
 * Switches a 2D collider on when activated and off when deactivated, or the other way round with
 * IsReverse. Each side can be delayed, and each can be locked out by LockActivate or
 * LockDeactivate.
 */
namespace ObmeRix {
    using System.Collections;
    using ObmeRix.ProCamera;
    using UnityEngine;

    public class BattleCollisionBoundary : XBehaviour, IEntity {
        public Collider2D Collision;
        public Rigidbody2D RigidBody;
        public bool IsReverse;
        public bool LockActivate;
        public bool LockDeactivate;
        public float DelayTimeActivate;
        public float DelayTimeDeactivate;

        public void OnLoadData() { }

        public void Activate() {
            if (LockActivate == false) {
                if (DelayTimeActivate > 0.0f) {
                    StartXCoroutine(ProcessApplyWithDelay());
                } else {
                    Apply();
                }
            }
        }

        /// <summary>
        /// Deactivate goes through Release, so an external Release call toggles the collider the
        /// same way as an undelayed Deactivate.
        /// </summary>
        public void Deactivate() {
            if (LockDeactivate == false) {
                // Neither call cancels the other's pending coroutine. With DelayTimeActivate 2 and
                // DelayTimeDeactivate 0.5, calling Activate then Deactivate at once runs Release
                // at 0.5s and Apply last at 2s.
                if (DelayTimeDeactivate > 0.0f) {
                    StartXCoroutine(ProcessReleaseWithDelay());
                } else {
                    Release();
                }
            }
        }

        public void Execute() { }

        public void Apply() {
            if (Collision != null) {
                // IsReverse inverts the meaning: Apply disables the collider and Release enables
                // it.
                if (IsReverse) {
                    Collision.enabled = false;
                }
                else {
                    Collision.enabled = true;
                }
            }
        }

        public void Release() {
            if (Collision != null) {
                if (IsReverse) {
                    Collision.enabled = true;
                } else {
                    Collision.enabled = false;
                }
            }
        }

        private IEnumerator ProcessApplyWithDelay() {
            yield return new WaitForSeconds(DelayTimeActivate);
            Apply();
        }

        private IEnumerator ProcessReleaseWithDelay() {
            yield return new WaitForSeconds(DelayTimeDeactivate);
            Release();
        }
    }
}
