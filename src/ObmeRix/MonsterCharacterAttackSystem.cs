/*
 * Monster attack system that collects every AttackEntity under it into entities when components
 * are gathered.
 */
namespace ObmeRix
{
    public class MonsterCharacterAttackSystem : AttackSystem
    {
        public AttackEntity[] entities;


        public override void AutoGetComponents()
        {
            entities = GetComponentsInChildren<AttackEntity>();
        }
    }
}
