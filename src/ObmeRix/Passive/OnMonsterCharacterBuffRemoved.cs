/*
 * Runs a passive effect when a buff is removed from a monster character, building on
 * PassiveTriggerReceiver. The event handler resolves the affected character from its SID into
 * targetCharacter. TryExecute then walks a chain of checker gates that ends with the entity's
 * charge. On success, Execute hands the character to the entity, and the base marks one-shot
 * passives as blocked; otherwise ReverseExecute runs when the data asks for it. targetCharacter is
 * shared by the handler and both methods, so within one event they must run in that order.
 */
using UnityEngine;

namespace ObmeRix.Passive
{
    public class OnMonsterCharacterBuffRemoved : PassiveTriggerReceiver
    {
        // 변수
        private Character targetCharacter;

        //========================================================
        // 등록
        //========================================================

        // 등록
        public override void Register()
        {
            base.Register();
            GlobalEvent<SID, int>.Register(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        // 해제
        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent<SID, int>.Unregister(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnGlobalEvent);
        }

        // 이벤트
        private void OnGlobalEvent(SID sid, int buffTID)
        {
            // Overwrites the target left by the previous event. If the lookup yields null,
            // TryExecute rejects it before any gate reads MyVital.
            targetCharacter = CharacterManager.Instance.Find(sid);

            if (TryExecute())
            {
                Execute();
            }
            else
            {
                // Reached whenever any gate fails, including the base block left by a one-shot
                // passive. With UseOnce and UseReverseExecute both set, every event after the
                // first successful run goes to ReverseExecute.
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
            // Gates run in order and the first failure returns false, so the charge check at the
            // end is reached only when every condition has passed.
            if (!base.TryExecute())
            {
                return false;
            }

            if (targetCharacter == null)
            {
                return false;
            }

            // Layer and character-identity tests both use the resolved target, and both must pass.
            if (!checker.TryTriggerTargetLayer(targetCharacter.MyVital))
            {
                return false;
            }

            if (!checker.TryTriggerTargetCharacter(targetCharacter))
            {
                return false;
            }

            // 조건
            if (!checker.CheckConditional(targetCharacter.MyVital))
            {
                return false;
            }

            // 장착 무기
            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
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
                return false;
            }

            // 대상 버프
            if (!checker.CheckConditionTargetBuff(targetCharacter))
            {
                return false;
            }

            // 대상 상태이상 개수
            if (!checker.CheckConditionTargetStateEffectCount(targetCharacter))
            {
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
            if (entity != null &&
                targetCharacter != null)
            {
                entity.Execute(targetCharacter);
            }

            // Runs after the entity call, so a UseOnce passive is blocked only once its effect has
            // been applied.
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
