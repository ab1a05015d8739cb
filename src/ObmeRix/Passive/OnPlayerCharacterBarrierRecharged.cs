/*
 * Runs a passive effect when the player character's barrier recharges, an event with no payload.
 * Every gate is judged against the receiver's owner, in this order: weapon, owner stack, owner
 * buff, ignore buff, a conditional given no vital, and finally the entity's charge. Execute calls
 * the entity without a target, then the base applies the UseOnce block. A failed gate leads to
 * ReverseExecute when UseReverseExecute is set.
 */
namespace ObmeRix.Passive
{
    public class OnPlayerCharacterBarrierRecharged : PassiveTriggerReceiver
    {
        //========================================================
        // 등록
        //========================================================

        // 등록
        public override void Register()
        {
            base.Register();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_BARRIER_RECHARGED, OnGlobalEvent);
        }

        // 해제
        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_BARRIER_RECHARGED, OnGlobalEvent);
        }

        // 이벤트
        private void OnGlobalEvent()
        {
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

            // 장착 무기
            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            // 소유자 스택
            if (!checker.CheckConditionOwnerStack(owner))
            {
                return false;
            }

            // 소지자 버프
            if (!checker.CheckConditionOwnerBuff(owner))
            {
                return false;
            }

            // 무시 버프
            if (checker.CheckIgnoreOwnerBuff(owner))
            {
                // Inverted gate: a buff on the owner matched by the ignore check refuses the
                // passive.
                return false;
            }

            // 조건
            if (!checker.CheckConditional(null))
            {
                // Refused by the conditional, which receives null because this event has no target
                // vital.
                return false;
            }

            // 비용 체크
            if (!entity.CheckCharge())
            {
                return false;
            }

            return true;
        }

        // 실행
        public override void Execute()
        {
            if (entity != null)
            {
                // Parameterless call, since the event supplies no character, position or damage
                // record.
                entity.Execute();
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
