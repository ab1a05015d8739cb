/*
 * Moves a pooled pickup from spawn to collection. OnSpawn resets per-use state and picks an upward
 * spread direction. Update first drifts along that direction, slowing to a stop over WaitTime,
 * then flies toward the target at a speed that grows by Acceleration each second, and calls Apply
 * once close enough. Apply grants currency, health or mana according to Type, marks the object
 * acquired, and despawns it through ResourcesManager. Value as set in the inspector is captured in
 * OnInit and restored on every spawn, so SetValue affects only the current use.
 */
using Lean.Pool;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 떨어진 물건 (화폐, 회복 음식, 오브). 흩어졌다가 대상(없으면 플레이어)에게 날아가 닿으면 획득된다.
    /// </summary>
    public class DropObject : XBehaviour, IDrop, IPoolable
    {
        public DropObjectTypes Type;            // 종류
        public CurrencyNames Currency;          // 화폐일 때 화폐 이름
        public int Value;                       // 획득하는 양 (화폐, 체력, 마나)

        public float WaitTime = 0.5f;           // 떨어진 뒤 대상에게 날아가기까지의 시간
        public float SpreadSpeed = 3.0f;        // 떨어질 때 흩어지는 속도
        public float MoveSpeed = 5.0f;          // 대상에게 날아가는 처음 속도
        public float Acceleration = 20.0f;      // 대상에게 날아가는 가속도
        public float AcquireDistance = 0.5f;    // 이 거리 안에 들면 획득

        /// <summary>
        /// Keeps the inspector Value, because SetValue overwrites Value during a use.
        /// </summary>
        private int _defaultValue;
        private Character _target;
        private Vector3 _spreadVelocity;
        private float _elapsedTime;
        private float _speed;
        /// <summary>
        /// Set by Apply; it stops Update and blocks a second grant before the despawn takes effect.
        /// </summary>
        private bool _isAcquired;

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        protected override void OnInit()
        {
            base.OnInit();

            _defaultValue = Value;
        }

        private void Update()
        {
            if (_isAcquired)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            _elapsedTime += deltaTime;

            // 흩어지기 (점점 느려진다)
            if (_elapsedTime < WaitTime)
            {
                // The spread factor falls linearly from 1 to 0. For example, with WaitTime 0.5 and
                // SpreadSpeed 3, at 0.25 s the object moves at 1.5 units per second.
                position += _spreadVelocity * (1.0f - _elapsedTime / WaitTime) * deltaTime;
                return;
            }

            // With neither an assigned target nor a player, the object waits in place, but flight
            // speed does not build up meanwhile.
            Character target = GetTarget();
            if (target == null)
            {
                return;
            }

            // 대상에게 날아가기
            _speed += Acceleration * deltaTime;

            Vector3 toTarget = target.position - position;
            // Zeroing the depth difference keeps movement in the XY plane and leaves depth out of
            // the pickup distance.
            toTarget.z = 0.0f;
            float distance = toTarget.magnitude;
            float moveDistance = _speed * deltaTime;

            // The second test collects the pickup when this frame's step would reach or pass the
            // target, so a fast pickup never overshoots. With a non-negative AcquireDistance, this
            // test also keeps a zero distance away from the division below.
            if (distance <= AcquireDistance || distance <= moveDistance)
            {
                Apply();
                return;
            }

            // toTarget / distance is the unit direction toward the target.
            position += toTarget / distance * moveDistance;
        }

        //---------------------------------------------------------------------------------------------------
        // Lean.Pool.IPoolable
        //---------------------------------------------------------------------------------------------------

        public void OnSpawn()
        {
            Value = _defaultValue;
            _target = null;
            _elapsedTime = 0.0f;
            // Flight speed restarts from MoveSpeed on each use. For example, with MoveSpeed 5 and
            // Acceleration 20, speed reaches 15 after half a second of flight.
            _speed = MoveSpeed;
            _isAcquired = false;

            // The direction points up with a random sideways lean of up to 45 degrees. It is
            // normalized so the starting spread speed always equals SpreadSpeed.
            Vector3 direction = new Vector3(RandomEx.Range(-1.0f, 1.0f), 1.0f, 0.0f);
            _spreadVelocity = direction.normalized * SpreadSpeed;
        }

        public void OnDespawn()
        {
            _target = null;
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        public void SetValue(int value)
        {
            Value = value;
        }

        /// <summary>
        /// 날아갈 대상을 정한다. (정하지 않으면 플레이어)
        /// </summary>
        public void SetMoverTarget(Character targetCharacter)
        {
            _target = targetCharacter;
        }

        /// <summary>
        /// 대상이 획득한다.
        /// </summary>
        public void Apply()
        {
            if (_isAcquired)
            {
                return;
            }

            // The flag is set before granting, so any repeated call returns early.
            _isAcquired = true;

            Character target = GetTarget();
            switch (Type)
            {
                case DropObjectTypes.Currency:
                    // Currency goes to the shared game data rather than to the target, so it is
                    // granted even when no target exists.
                    GameApp.data.currency.Add(Currency, Value);
                    break;

                case DropObjectTypes.HealthFood:
                case DropObjectTypes.Cheese:
                case DropObjectTypes.HealthOrb:
                case DropObjectTypes.Cooking:
                    // With no target or no vital component, nothing is healed, but the object is
                    // still despawned.
                    if (target != null && target.MyVital != null)
                    {
                        target.MyVital.HealHealth(Value);
                    }
                    break;

                case DropObjectTypes.ManaFood:
                case DropObjectTypes.ManaOrb:
                case DropObjectTypes.BurnMana:
                    if (target != null && target.MyVital != null)
                    {
                        target.MyVital.RecoveryMana(Value);
                    }
                    break;
            }

            ResourcesManager.Despawn(gameObject);
        }

        private Character GetTarget()
        {
            if (_target != null)
            {
                return _target;
            }

            return CharacterManager.playerCharacter;
        }
    }
}
