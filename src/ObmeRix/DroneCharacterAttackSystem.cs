/*
 * Inherits AttackSystem unchanged, giving drone characters their own component type.
 */
namespace ObmeRix
{
    public class DroneCharacterAttackSystem : AttackSystem
    {
    }
}
