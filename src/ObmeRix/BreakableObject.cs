/*
 * Makes a map object destructible through a Vital and remembers its destruction across stage
 * loads. On stage start the object despawns if the Vital's SID is already recorded as used.
 * Otherwise it loads reward data, subscribes to damage and death, and registers the Vital with
 * VitalManager. Damage plays a hit animation; death hides and disables the object, drops rewards,
 * fires the destroy attack and effect, unregisters the Vital, records its SID and broadcasts
 * BREAKABLE_DESTROY with this transform.
 */
using UnityEngine;

namespace ObmeRix
{
    public class BreakableObject : MapObject
    {
        public Vital MyVital;
        public DropObjectSpawner RewardSpawner;
        public AttackEntity DestroyAttack;
        public GameObject DestroyPrefab;

        public override void AutoGetComponents()
        {
            MyVital = GetComponentInChildren<Vital>();
            RewardSpawner = GetComponentInChildren<DropObjectSpawner>();
            DestroyAttack = GetComponentInChildren<AttackEntity>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected void OnStageStarted()
        {
            // The object was already destroyed in saved progress, so it is removed before any
            // listener or registration is added.
            if (GameApp.data.progress.ContainsUsedObject(MyVital.SID))
            {
                Despawn();
                return;
            }

            if (RewardSpawner != null)
            {
                RewardSpawner.LoadData();
            }

            if (MyVital != null)
            {
                MyVital.damageEvent.AddListener(OnDamage);
                MyVital.dieEvent.AddListener(OnDie);
                VitalManager.Instance.Add(MyVital);
            }

        }

        public void OnDamage(XDamage damageInfo)
        {
            if (_animator != null)
            {
                if (damageInfo.Attacker != null)
                {
                    // The attacker's FacingRight sets the hit direction; damage without an
                    // attacker uses the default hit.
                    _animator.Hit(damageInfo.Attacker.FacingRight);
                }
                else
                {
                    _animator.Hit();
                }
            }
        }

        public void OnDie(XDamage damageInfo)
        {
            if (_renderer != null)
            {
                _renderer.SetEnabled(false);
            }

            if (RewardSpawner != null)
            {
                RewardSpawner.Spawn();
            }

            if (_rigidbody2D != null)
            {
                // Switching the body to kinematic and turning the collider off leaves the broken
                // object in place without physics.
                _rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
            }

            if (_boxCollider2D != null)
            {
                _boxCollider2D.enabled = false;
            }

            if (DestroyAttack != null)
            {
                DestroyAttack.Activate();
            }

            if (DestroyPrefab != null)
            {
                ResourcesManager.Instantiate(DestroyPrefab, transform.position, true);
            }

            VitalManager.Instance.Remove(MyVital);
            // Recording the SID is what makes OnStageStarted despawn this object on later stage
            // starts.
            GameApp.data.progress.AddUsedObject(MyVital.SID);
            GlobalEvent<Transform>.Send(GlobalEventType.BREAKABLE_DESTROY, transform);
        }
    }
}
