/*
 * MapObjectTrigger fires UnityEvents when a collider with the target tag and layer enters or
 * leaves its 2D trigger. At start it disables itself unless the current character and weapon pass
 * its filters. Lock and Unlock switch the trigger collider and record the locked state. A blink
 * briefly turns the collider off after an entry, and UseOnce locks it after the first exit.
 * ActivateProcess and DeactiveProcess drive optional camera and cinematic helpers.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class MapObjectTrigger : XBehaviour
    {
        [Header("# Properties : XTrigger")]
        public GameTags TargetTag;
        public LayerMask TargetLayerMask;

        public bool UseOnce;

        /// <summary>
        /// None means any character; WeaponName below works the same for weapons.
        /// </summary>
        [Tooltip("캐릭터 종류")]
        public CharacterNames CharacterName;

        [Tooltip("무기 이름")]
        public WeaponNames WeaponName;

        [Header("# Ref")]
        public Collider2D TriggerCollider;
        public Rigidbody2D TriggerRigidbody2D;
        public SpriteRenderer TriggerRenderer;

        [SerializeField]
        public bool UseBlink;

        /// <summary>
        /// Zero waits a single frame instead; see ProcessBlink.
        /// </summary>
        [SerializeField]
        public float BlinkWaitTime;

        [SerializeField]
        public bool DefaultLockOnStart;

        [SerializeField]
        public bool UseStopCharacterPhysics;

        public MapObjectTriggerEnterEvent OnEnter;
        public MapObjectTriggerEnterEvent OnExit;

        public BattleCameraFollow CameraFollow;
        public BattleCameraZoom CameraZoom;

        [Header("# Cinematics")]
        public ObmeRix.ProCamera.CinematicController AppearCinematic;
        public ObmeRix.ProCamera.CinematicController DisappearCinematic;

        protected override void OnInit()
        {
            base.OnInit();

            if (TriggerRenderer != null)
            {
                // The renderer is hidden at run time.
                TriggerRenderer.enabled = false;
            }

            if (DefaultLockOnStart)
            {
                Lock();
            }
            else
            {
                Unlock();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // A failed filter deactivates the object for the rest of the scene, since nothing here
            // turns it back on.
            if (!CheckTriggerCharacter())
            {
                SetActive(false);
                return;
            }

            if (!CheckTriggerWeapon())
            {
                SetActive(false);
                return;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!CheckTriggerCollision(collision))
            {
                return;
            }

            // Blink and physics stop run before OnEnter, so listeners see the collider already off
            // and the character halted.
            StartBlink();
            StopCharacterPhysics(collision);
            CallEnterEvent();
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (CheckTriggerCollision(collision))
            {
                CallExitEvent();

                // The lock happens on exit, not entry, so a one-shot trigger still reports the
                // exit of the first entry.
                if (UseOnce)
                {
                    Lock();
                }
            }
        }

        private bool CheckTriggerCollision(Collider2D collision)
        {
            if (!GameTag.CompareTag(collision, TargetTag))
            {
                return false;
            }

            if (!GameLayer.Mask.IsInMask(collision.gameObject.layer, TargetLayerMask))
            {
                return false;
            }

            return true;
        }

        private bool CheckTriggerCharacter()
        {
            if (CharacterName == CharacterNames.None)
            {
                return true;
            }

            if (CharacterName == GameApp.data.character.CurrentCharacterName)
            {
                return true;
            }

            return false;
        }

        private bool CheckTriggerWeapon()
        {
            if (WeaponName == WeaponNames.None)
            {
                return true;
            }

            if (WeaponName == GameApp.data.weapon.CurrentWeaponName)
            {
                return true;
            }

            return false;
        }

        private void StopCharacterPhysics(Collider2D collision)
        {
            if (!UseStopCharacterPhysics)
            {
                return;
            }

            Character chr = CharacterManager.Instance.Find(collision);
            if (chr != null)
            {
                // Both the external force and the velocity are reset, so the character stops
                // instead of sliding through.
                chr.physicsController.ResetForceVelocityExtern();
                chr.physicsController.ResetVelocity();
            }
        }

        private void CallEnterEvent()
        {
            if (OnEnter != null)
            {
                OnEnter.Invoke();
            }
        }

        private void CallExitEvent()
        {
            if (OnExit != null)
            {
                OnExit.Invoke();
            }
        }

        #region Blink

        private void StartBlink()
        {
            if (!UseBlink)
            {
                return;
            }

            StartXCoroutine(ProcessBlink());
        }

        private System.Collections.IEnumerator ProcessBlink()
        {
            // Disabling the collider blocks new entries during the wait.
            TriggerCollider.enabled = false;
            // Mathf.Approximately treats near-zero times as zero, so they wait one frame rather
            // than a tiny timed delay.
            if (!Mathf.Approximately(0.0f, BlinkWaitTime))
            {
                yield return new WaitForSeconds(BlinkWaitTime);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            // A Lock made during the blink wins, and the collider stays off.
            if (!m_IsLocked)
            {
                TriggerCollider.enabled = true;
            }
        }

        #endregion Blink

        #region Lock | Unlock

        /// <summary>
        /// Kept apart from the collider state so the blink can tell a lock from its own brief
        /// disable.
        /// </summary>
        private bool m_IsLocked;

        /// <summary>
        /// TriggerCollider를 비활성화하여, Trigger Event를 일어나지 않도록 합니다
        /// </summary>
        public void Lock()
        {
            m_IsLocked = true;
            if (TriggerCollider != null)
            {
                TriggerCollider.enabled = false;
            }
        }

        /// <summary>
        /// TriggerCollider를 활성화
        /// </summary>
        public void Unlock()
        {
            m_IsLocked = false;
            if (TriggerCollider != null)
            {
                TriggerCollider.enabled = true;
            }
        }

        /// <summary>
        /// No lock is checked when the delay ends, so a Lock made during the wait is undone.
        /// </summary>
        public void Unlock(float delayTime)
        {
            StartXCoroutine(ProcessUnlockWithDelayTime(delayTime));
        }

        private System.Collections.IEnumerator ProcessUnlockWithDelayTime(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            Unlock();
        }

        #endregion Lock | Unlock

        /// <summary>
        /// Each helper is optional. Activate starts only the appear cinematic, and Deactivate
        /// starts only the disappear one.
        /// </summary>
        [ContextMenu("Activate")]
        public void ActivateProcess()
        {
            if (CameraFollow != null)
            {
                CameraFollow.Activate();
            }

            if (CameraZoom != null)
            {
                CameraZoom.Activate();
            }

            if (AppearCinematic != null)
            {
                AppearCinematic.StartCinematic();
            }
        }

        [ContextMenu("Deactivate")]
        public void DeactiveProcess()
        {
            if (CameraFollow != null)
            {
                CameraFollow.Deactivate();
            }

            if (CameraZoom != null)
            {
                CameraZoom.Deactivate();
            }

            if (DisappearCinematic != null)
            {
                DisappearCinematic.StartCinematic();
            }
        }
    }
}
