/*
 * Inherits AttackSystem unchanged, giving avatar characters their own component type.
 */
namespace ObmeRix
{
    public class AvatarCharacterAttackSystem : AttackSystem
    {
    }
}
