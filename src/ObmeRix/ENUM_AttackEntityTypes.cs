namespace ObmeRix
{
    // 히트마크가 생성하는 공격 독립체 타입 (Attack{Type}Entity)
    public enum AttackEntityTypes
    {
        /// <summary>
        /// None means a plain AttackEntity, not the absence of an entity.
        /// </summary>
        None = 0,       // AttackEntity

        Target,         // AttackTargetEntity
        Area,           // AttackAreaEntity
        Projectile,     // AttackProjectileEntity
        Operate,        // AttackOperateEntity
        Spawn,          // AttackSpawnEntity
    }
}
