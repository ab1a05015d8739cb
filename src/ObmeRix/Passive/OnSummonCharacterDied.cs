/*
 * Runs a passive effect when a summoned character dies; the event identifies that character by
 * SID. The handler looks the character up into targetCharacter. TryExecute checks it against the
 * conditional, weapon, target-buff, layer, character and charge gates. Execute hands the character
 * to the entity before the base applies the UseOnce block. When a gate fails and UseReverseExecute
 * is set, ReverseExecute runs.
 */
namespace ObmeRix.Passive
{
    public class OnSummonCharacterDied : PassiveTriggerReceiver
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
            GlobalEvent<SID>.Register(GlobalEventType.SUMMON_CHARACTER_DIED, OnGlobalEvent);
        }

        // 해제
        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent<SID>.Unregister(GlobalEventType.SUMMON_CHARACTER_DIED, OnGlobalEvent);
        }

        // 이벤트
        private void OnGlobalEvent(SID SID)
        {
            // Replaces the previous target; a null lookup result is rejected by TryExecute before
            // MyVital is read.
            targetCharacter = CharacterManager.Instance.Find(SID);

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
            // Gates return false at the first failure, in order; for example, a summon whose
            // target-buff condition fails never reaches the layer or charge checks.
            if (!base.TryExecute())
            {
                return false;
            }

            if (targetCharacter == null)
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

            // 대상 버프
            if (!checker.CheckConditionTargetBuff(targetCharacter))
            {
                return false;
            }

            if (!checker.TryTriggerTargetLayer(targetCharacter.MyVital))
            {
                return false;
            }

            if (!checker.TryTriggerTargetCharacter(targetCharacter))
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
            if (entity != null)
            {
                // The dead summon itself is passed as the entity's target.
                entity.Execute(targetCharacter);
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
