/*
 * Lists events that can trigger a passive: hits, kills, barrier changes, resource use, buffs,
 * stage and battle flow, rewards, gear, walls, spawning and evasion. Values are explicit and run
 * without gaps from 0 to 31.
 */
namespace ObmeRix
{
    public enum PassiveTriggerConditions
    {
        None = 0,

        Activated = 1,

        HitEnemy = 2,
        CriticalHitEnemy = 3,
        KillEnemy = 4,

        DiedMonsters = 5,
        DiedSummons = 6,

        RechargeBarrier = 7,
        DamageBarrier = 8,
        BreakBarrier = 9,

        Animation = 10,

        Hited = 11,

        UseMana = 12,
        RecoveryHealth = 13,
        RecoveryMana = 14,

        DestroyBreakable = 15,

        AddBuff = 16,
        RemoveBuff = 17,

        // Stack
        AddStack = 18,

        // Game
        StartGame = 19,

        // Map
        EnterStageFirst = 20,
        /// <summary>
        /// EnterStageFirst and EnterStage are separate values, so a passive can react to the first
        /// entry apart from later ones.
        /// </summary>
        EnterStage = 21,

        // Battle
        StartBattle = 22,
        ClearBattle = 23,

        // Reward
        GetCurrency = 24,

        // Gear
        GetGear = 25,
        ExecuteActiveGear = 26,

        // WorldObject
        CollideWithWall = 27,

        // Projectile, Spawn
        SpawnCharacter = 28,
        SpawnProjectile = 29,

        // Anything
        Execute = 30,

        // 회피
        Evasion = 31,
    }
}
