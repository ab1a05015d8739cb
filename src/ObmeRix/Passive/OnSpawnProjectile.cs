/*
 * Runs a passive effect at a projectile's position whenever a projectile spawns. The handler
 * stores the projectile. TryExecute requires an unblocked base, a non-null projectile and a
 * matching hitmark. Execute passes the projectile's position to the entity before the base applies
 * the UseOnce block. A failed gate leads to ReverseExecute when UseReverseExecute is set.
 */
using UnityEngine;

namespace ObmeRix.Passive
{
    public class OnSpawnProjectile : PassiveTriggerReceiver
    {
        // 변수
        private Projectile projectile;

        //========================================================
        // 등록
        //========================================================

        // 등록
        public override void Register()
        {
            base.Register();
            GlobalEvent<Projectile>.Register(GlobalEventType.PROJECTILE_SPAWNED, OnGlobalEvent);
        }

        // 해제
        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent<Projectile>.Unregister(GlobalEventType.PROJECTILE_SPAWNED, OnGlobalEvent);
        }

        // 이벤트
        private void OnGlobalEvent(Projectile projectile)
        {
            this.projectile = projectile;

            if (TryExecute())
            {
                Execute();
            }
            else
            {
                if (passiveData.UseReverseExecute)
                {
                    ReverseExecute();
                }
            }
        }

        //========================================================
        // 실행
        //========================================================

        // 실행 가능 여부
        public override bool TryExecute()
        {
            if (!base.TryExecute())
            {
                return false;
            }

            // Guards the hitmark read below against a null event payload.
            if (projectile == null)
            {
                return false;
            }

            // 히트마크
            if (!checker.CheckConditionHitmark(projectile.AttackHitmark))
            {
                // Refused when the projectile's AttackHitmark fails the hitmark condition, the
                // only checker test in this receiver.
                return false;
            }

            return true;
        }

        // 실행
        public override void Execute()
        {
            if (entity != null &&
                projectile != null)
            {
                // The entity receives only the spawn position, not the projectile object itself.
                entity.Execute(projectile.position);
            }

            base.Execute();
        }

        // 반대 방향 실행
        public override void ReverseExecute()
        {
            if (entity != null)
            {
                entity.ReverseExecute();
            }
        }
    }
}
