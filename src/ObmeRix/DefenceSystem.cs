/*
 * Decides whether the owning character blocks an incoming hit. TryDefence refuses when defence is
 * off, for hit marks that can't be blocked, for self-damage, and when the player has shield
 * penetration. Otherwise it dispatches on the kind of entity that delivered the attack and applies
 * a facing test. The hit is blocked only when its source is on the side the owner faces or level
 * with it. UseDefence reflects the character data only after ApplyCharacterData has run.
 */
using UnityEngine;

namespace ObmeRix
{
    public class DefenceSystem : XBehaviour
    {
        public Character Owner;
        public bool UseDefence;

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 캐릭터 데이터 기반 초기화
        /// </summary>
        public void ApplyCharacterData()
        {
            if (Owner != null)
            {
                // Copies the flag from the owner's character data; without an owner the current
                // value is kept.
                UseDefence = Owner.DataCharacter.UseDefence;
            }
        }

        /// <summary>
        /// 방어 시도
        /// </summary>
        public bool TryDefence(XDamage damageInfo)
        {
            if (!UseDefence)
            {
                return false;
            }

            // 방어 불가 히트 마크
            if (damageInfo.DataHitmark.Name == HitmarkNames.Suicide) { return false; }
            // Suicide and Execution hit marks skip every later check.
            if (damageInfo.DataHitmark.Name == HitmarkNames.Execution) { return false; }

            // 자해
            if (damageInfo.Attacker == Owner)
            {
                return false;
            }

            // 실드 관통
            if (StatEx.FindPlayerValueToInt(StatNames.ShieldPenetration) > 0) { return false; }

            // None logs an error and then falls through to return false, as does any type not
            // handled here.
            switch (damageInfo.AttackEntity.ParentType)
            {
                case AttackEntity.ParentTypes.None:
                    Log.Error("DamageInfo Attack Entity`s Parent Type is 'None'. {0}",
                        damageInfo.AttackEntity.GetHierarchyPath());
                    break;

                case AttackEntity.ParentTypes.Weapon:
                    return TryDefenceByCharacter(damageInfo);

                case AttackEntity.ParentTypes.Projectile:
                    return TryDefenceByProjectile(damageInfo);
            }

            return false;
        }

        /// <summary>
        /// 캐릭터가 무기로 공격한 경우 
        /// </summary>
        private bool TryDefenceByCharacter(XDamage damageInfo)
        {
            // Weapon hits compare against the attacker's position. For example, an owner facing
            // right at x=5 does not block an attacker at x=3, but does block one at x=5 or x=7.
            if (Owner.FacingRight)
            {
                if (Owner.position.x > damageInfo.Attacker.position.x)
                {
                    return false;
                }
            }
            else
            {
                if (Owner.position.x < damageInfo.Attacker.position.x)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 원격 투사체로 공격한 경우 
        /// </summary>
        private bool TryDefenceByProjectile(XDamage damageInfo)
        {
            // The same rule as for weapon hits, but measured against the hit's AttackPosition
            // instead of the attacker's position.
            if (Owner.FacingRight)
            {
                if (Owner.position.x > damageInfo.AttackPosition.x)
                {
                    return false;
                }
            }
            else
            {
                if (Owner.position.x < damageInfo.AttackPosition.x)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
