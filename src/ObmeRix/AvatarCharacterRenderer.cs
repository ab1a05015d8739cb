/*
 * Declares a renderer type that adds no members or overrides to CharacterRenderer.
 */
namespace ObmeRix
{
    public class AvatarCharacterRenderer : CharacterRenderer
    {
    }
}
