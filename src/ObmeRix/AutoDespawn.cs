using System.Collections;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// 스폰된 뒤 Duration 초가 지나면 스스로 디스폰한다. (Duration이 0 이하면 ForceDespawn 할 때까지 남는다)
    /// </summary>
    public class AutoDespawn : XBehaviour, IPoolable
    {
        public float Duration;                  // 디스폰까지의 시간 (초)

        protected UnityAction despawnEvent;     // 디스폰될 때 한번 호출 (호출 후 비운다)

        private Coroutine _despawnCoroutine;

        //---------------------------------------------------------------------------------------------------
        // Lean.Pool.IPoolable
        //---------------------------------------------------------------------------------------------------

        public virtual void OnSpawn()
        {
            // Each spawn restarts the timer from the full Duration.
            StartDespawnWithDuration();
        }

        public virtual void OnDespawn()
        {
            // Fire the event here as well for pooled despawns. If Despawn already fired it, the
            // event was cleared and nothing runs twice.
            StopDespawn();
            InvokeDespawnEvent();
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 디스폰 타이머를 (다시) 시작한다.
        /// </summary>
        public void StartDespawnWithDuration()
        {
            StopDespawn();

            // Zero or a negative Duration starts no timer, so the object stays until ForceDespawn.
            if (Duration > 0.0f)
            {
                _despawnCoroutine = StartXCoroutine(ProcessDespawn(Duration));
            }
        }

        /// <summary>
        /// 디스폰 타이머를 멈춘다.
        /// </summary>
        public void StopDespawn()
        {
            StopXCoroutine(ref _despawnCoroutine);
        }

        /// <summary>
        /// 지금 바로 디스폰한다.
        /// </summary>
        public void ForceDespawn()
        {
            StopDespawn();
            Despawn();
        }

        public void RegisterDespawnEvent(UnityAction action)
        {
            // Handlers accumulate until the next despawn, and then they are all dropped.
            despawnEvent += action;
        }

        protected void Despawn()
        {
            // An inactive object counts as already despawned. This prevents a second despawn and a
            // second event.
            if (gameObject.activeSelf == false)
            {
                return;
            }

            // 풀에서 스폰되지 않은 오브젝트는 OnDespawn 없이 파괴되므로 여기서 먼저 알린다.
            InvokeDespawnEvent();
            ResourcesManager.Despawn(gameObject);
        }

        private void InvokeDespawnEvent()
        {
            // Clear before invoking so a handler that registers again or despawns again does not
            // rerun this same list.
            UnityAction action = despawnEvent;
            despawnEvent = null;

            if (action != null)
            {
                action.Invoke();
            }
        }

        private IEnumerator ProcessDespawn(float duration)
        {
            // Scaled time, so the timer pauses with Time.timeScale. Sounds use real time instead.
            yield return new WaitForSeconds(duration);

            // Clear the handle first because Despawn leads to OnDespawn, which stops this
            // coroutine.
            _despawnCoroutine = null;
            Despawn();
        }
    }
}
