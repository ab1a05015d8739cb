/*
 * Runs a passive effect each time the player character's attack hits an enemy, driven by the
 * XDamage record the event carries. The handler stores the record in damageInfo. TryExecute tests
 * it against checker gates for weapon, passive, hitmark, buffs, stacks, conditions, critical,
 * timing, attack order, damage index, layers, characters and attack method, and ends with the
 * entity's charge. Execute feeds the record's damage into the entity. A failed gate leads to
 * ReverseExecute when UseReverseExecute is set, and the base Execute blocks further runs of
 * UseOnce passives.
 */
namespace ObmeRix.Passive
{
    public class OnPlayerCharacterAttackEnemy : PassiveTriggerReceiver
    {
        // 변수
        private XDamage damageInfo = new XDamage();

        //========================================================
        // 등록
        //========================================================

        // 등록
        public override void Register()
        {
            base.Register();
            GlobalEvent<XDamage>.Register(GlobalEventType.PLAYER_CHARACTER_ATTACK_ENEMY, OnGlobalEvent);
        }

        // 해제
        public override void Unregister()
        {
            base.Unregister();
            GlobalEvent<XDamage>.Unregister(GlobalEventType.PLAYER_CHARACTER_ATTACK_ENEMY, OnGlobalEvent);
        }

        // 이벤트
        private void OnGlobalEvent(XDamage damageInfo)
        {
            // Replaces the stored record on every event, so each gate below reads this hit's data.
            this.damageInfo = damageInfo;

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

            // A null payload is rejected before any member of damageInfo is read by the gates
            // below.
            if (damageInfo == null)
            {
                return false;
            }

            // 장착 무기
            if (!checker.CheckPassiveWeapon(passiveData.Weapon))
            {
                return false;
            }

            // 패시브
            if (!checker.CheckConditionPassive())
            {
                return false;
            }

            // 히트마크
            if (!checker.CheckConditionHitmark(damageInfo.HitmarkName))
            {
                return false;
            }

            // 소지자 버프
            if (!checker.CheckConditionOwnerBuff(damageInfo.Attacker))
            {
                return false;
            }

            // 무시 버프
            if (checker.CheckIgnoreOwnerBuff(owner))
            {
                // Refused when the receiver's owner matches an ignore buff; the buff gate just
                // above reads the record's attacker instead.
                return false;
            }

            // 대상 버프
            if (!checker.CheckConditionTargetBuff(damageInfo.TargetCharacter))
            {
                return false;
            }

            // 소유자 스택
            if (!checker.CheckConditionOwnerStack(damageInfo.Attacker))
            {
                return false;
            }

            // 타겟 스택
            if (!checker.CheckConditionTargetStack(damageInfo.TargetCharacter))
            {
                return false;
            }

            // 조건
            if (!checker.CheckConditional(damageInfo.TargetVital))
            {
                return false;
            }

            // 치명타
            if (!checker.CheckCritical(damageInfo.IsCritical))
            {
                return false;
            }

            // 트리거 타임
            if (!checker.CheckTriggerTime(damageInfo.DamageIndex))
            {
                return false;
            }

            // 공격 순서
            if (!checker.CheckAttackOrder(damageInfo.AttackOrder))
            {
                return false;
            }

            // 데미지 번호
            if (!checker.CheckDamageIndex(damageInfo.DamageIndex))
            {
                // Refused on the damage index. DamageIndex was also the input of the trigger-time
                // gate above, so one number must satisfy both.
                return false;
            }

            // 	적 레이어 체크
            if (!checker.TryTriggerTargetLayer(damageInfo.TargetVital))
            {
                return false;
            }

            // 타겟 캐릭터 여부
            if (!checker.TryTriggerTargetCharacter(damageInfo.TargetCharacter))
            {
                return false;
            }

            // 소유자 레이어 체크
            if (!checker.TryTriggerAttackerLayer(damageInfo.Attacker))
            {
                return false;
            }

            // 소유자 캐릭터 여부
            if (!checker.TryTriggerAttackerCharacter(damageInfo.Attacker))
            {
                return false;
            }

            // 공격 방법
            PassiveTriggerAttackMethods method = checker.ConvertAttackMethodToPassiveTrigger(damageInfo);
            // The record is first mapped to an attack method, and the passive proceeds only if
            // that method is among its configured triggers.
            if (!checker.ContainsTriggerWithLog(method))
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
                // This hit's ResultDamage is set as the entity's reference value before executing,
                // so the entity holds the hit's damage when it runs.
                entity.SetCustomReferenceValue(damageInfo.ResultDamage);
                entity.Execute(damageInfo);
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
