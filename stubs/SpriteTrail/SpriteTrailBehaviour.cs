// Stands in for Sprite Trail: SpriteTrail.SpriteTrailBehaviour, which leaves fading copies
// of a sprite behind it while active. Copies are only drawn, so here it keeps which renderer it copies.
using UnityEngine;

namespace SpriteTrail
{
    public class SpriteTrailBehaviour : MonoBehaviour
    {
        public SpriteRenderer m_SpriteToDuplicate;
    }
}
