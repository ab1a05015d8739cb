/*
 * Sorts AttackMethods values into attack kinds, treating each method and its Projectile
 * counterpart as the same kind, and maps them to CoreAttackMethods. IsWeaponAttack and
 * ConvertToCore build on the single-kind predicates, so changing one predicate changes both.
 */
namespace ObmeRix
{
    /// <summary>
    /// 공격 방식(AttackMethods)을 공격 종류로 분류합니다.
    /// 발사체 공격 방식(Projectile~)은 같은 종류의 공격으로 취급합니다.
    /// </summary>
    public static class XAttackComparer
    {
        /// <summary>
        /// 일반 공격
        /// </summary>
        public static bool IsAttack(this AttackMethods method)
        {
            // Each predicate returns true only for its listed cases; every other enum value falls
            // through to false.
            switch (method)
            {
                case AttackMethods.NormalAttack:
                case AttackMethods.ProjectileNormal:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 충전 공격
        /// </summary>
        public static bool IsCharge(this AttackMethods method)
        {
            switch (method)
            {
                case AttackMethods.ChargeAttack:
                case AttackMethods.ProjectileCharge:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 스킬 공격
        /// </summary>
        public static bool IsSkill(this AttackMethods method)
        {
            switch (method)
            {
                case AttackMethods.SkillAttack:
                case AttackMethods.ProjectileSkill:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 보조 무기 공격
        /// </summary>
        public static bool IsSubWeapon(this AttackMethods method)
        {
            switch (method)
            {
                case AttackMethods.SubWeaponAttack:
                case AttackMethods.ProjectileSubWeapon:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 대시 (이동)
        /// </summary>
        public static bool IsDash(this AttackMethods method)
        {
            // This covers only the plain dash movement; DashAttack and ProjectileDash are handled
            // by IsDashAttack.
            return method == AttackMethods.Dash;
        }

        /// <summary>
        /// 대시 공격
        /// </summary>
        public static bool IsDashAttack(this AttackMethods method)
        {
            switch (method)
            {
                case AttackMethods.DashAttack:
                case AttackMethods.ProjectileDash:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 무기 공격 (일반, 충전, 스킬 공격)
        /// </summary>
        public static bool IsWeaponAttack(this AttackMethods method)
        {
            // Sub-weapon and dash methods are left out, so ProjectileSubWeapon returns false here.
            return IsAttack(method) || IsCharge(method) || IsSkill(method);
        }

        /// <summary>
        /// 발사체 공격
        /// </summary>
        public static bool IsProjectile(this AttackMethods method)
        {
            switch (method)
            {
                case AttackMethods.ProjectileNormal:
                case AttackMethods.ProjectileCharge:
                case AttackMethods.ProjectileSkill:
                case AttackMethods.ProjectileSubWeapon:
                case AttackMethods.ProjectileDash:
                // ProjectileHeal and ProjectileRecoveryMana belong to no other predicate in this
                // class, so this is the only check that returns true for them.
                case AttackMethods.ProjectileHeal:
                case AttackMethods.ProjectileRecoveryMana:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 공격 방식을 코어의 공격 방식으로 변환합니다.
        /// </summary>
        public static CoreAttackMethods ConvertToCore(AttackMethods method)
        {
            // ConvertToCore is not an extension method, so it is called as
            // XAttackComparer.ConvertToCore(method). Charge attacks map to Attack rather than a
            // core kind of their own: ProjectileCharge passes IsCharge and returns
            // CoreAttackMethods.Attack.
            if (IsAttack(method) || IsCharge(method))
            {
                return CoreAttackMethods.Attack;
            }
            if (IsSkill(method))
            {
                return CoreAttackMethods.Skill;
            }
            if (IsSubWeapon(method))
            {
                return CoreAttackMethods.SubWeapon;
            }
            if (IsDash(method) || IsDashAttack(method))
            {
                // Dash movement and dash attacks both map to Dash.
                return CoreAttackMethods.Dash;
            }
            // Methods outside every check, such as ProjectileHeal and ProjectileRecoveryMana,
            // return None.
            return CoreAttackMethods.None;
        }
    }
}
