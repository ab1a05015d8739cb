/*
 * Turns the player's trigger area into a list of nearby interactables and routes talk and operate
 * requests to them. On entering the trigger, a collider is matched to an XSensor by the
 * SensorManager, the sensor is told, and the sensor is then registered with every IDetector under
 * this object. Leaving the trigger reverses both steps. Talk and Operate ask each detector in
 * turn, stop at the first one that handles the request, and then block repeats until the next
 * frame.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class PlayerDetector : XBehaviour
    {
        public Character Owner;
        private BoxCollider2D boxCollider2D;
        private IDetector[] detectors;
        private bool isCooldownOperate;
        private bool isCooldownTalk;

        /// <summary>
        /// Reads the collider directly, so it needs boxCollider2D to be assigned.
        /// </summary>
        public Vector2 Size { get { return boxCollider2D.size; } }

        // 감지 =========================================================

        public override void AutoGetComponents()
        {
            Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            boxCollider2D = GetComponent<BoxCollider2D>();
        }

        public override void AutoAddComponents()
        {
            // The map-object and NPC sensors are IDetector implementations, and OnInit collects
            // them into detectors.
            if (GetComponent<PlayerMapObjectSensor>() == null)
            {
                gameObject.AddComponent<PlayerMapObjectSensor>();
            }

            if (GetComponent<PlayerNPCSensor>() == null)
            {
                gameObject.AddComponent<PlayerNPCSensor>();
            }

            if (boxCollider2D == null)
            {
                boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
                boxCollider2D.isTrigger = true;

                // A collider created here is a 1.5 by 1.5 trigger, so it detects overlaps without
                // blocking movement.
                boxCollider2D.size = Vector2.one * 1.5f;
            }
        }

        public override void AutoSetting()
        {
            if (gameObject != null)
            {
                GameLayer.SetLayer(gameObject, 16);
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Detectors are gathered once, so IDetector components added later are not asked.
            detectors = GetComponentsInChildren<IDetector>();
            boxCollider2D = GetComponent<BoxCollider2D>();
            GameLayer.SetLayer(gameObject, 16);
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // Both cooldowns are cleared on disable, so the detector comes back active without a
            // pending cooldown.
            isCooldownOperate = false;
            isCooldownTalk = false;
        }

        // 함수 =========================================================

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (SensorManager.Instance == null)
            {
                return;
            }

            // Colliders with no matching sensor are ignored; a match is passed to every detector,
            // and each one filters by sensor type.
            XSensor sensor = SensorManager.Instance.FindSensor(collision);
            if (sensor == null)
            {
                return;
            }

            sensor.OnEnterPlayerSensor();
            for (int i = 0; i < detectors.Length; i++)
            {
                detectors[i].Register(sensor);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            XSensor sensor = SensorManager.Instance.FindSensor(collision);
            if (sensor == null)
            {
                return;
            }

            sensor.OnExitPlayerSensor();
            for (int i = 0; i < detectors.Length; i++)
            {
                detectors[i].Unregister(sensor);
            }
        }


        // 상호작용 =========================================================

        public void Talk()
        {
            if (isCooldownTalk)
            {
                return;
            }

            for (int i = 0; i < detectors.Length; i++)
            {
                // The first detector that reports success wins. The flag is then set and cleared
                // on the next frame, so a second call in the same frame does nothing.
                if (detectors[i].Talk())
                {
                    isCooldownTalk = true;
                    CoroutineNextFrame(ResetCooldownTalk);
                    return;
                }
            }
        }

        public void Operate()
        {
            if (isCooldownOperate)
            {
                return;
            }

            for (int i = 0; i < detectors.Length; i++)
            {
                if (detectors[i].Operate())
                {
                    isCooldownOperate = true;
                    CoroutineNextFrame(ResetCooldownOperate);
                    return;
                }
            }
        }

        private void ResetCooldownTalk()
        {
            isCooldownTalk = false;
        }

        private void ResetCooldownOperate()
        {
            isCooldownOperate = false;
        }
    }
}
