/*
 * A sprite renderer that only keeps a reference to its owning NPC.
 */
namespace ObmeRix
{
    public class NPCRenderer : XSpriteRenderer
    {
        public NPC Owner;
    }
}
