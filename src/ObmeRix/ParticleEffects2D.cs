using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 2D 파티클 이펙트. 파티클이 방출될 모양으로 스프라이트 렌더러를 쓸 수 있다.
    /// </summary>
    public class ParticleEffects2D : XBehaviour
    {
        public SpriteRenderer ShapeRenderer;    // 파티클이 방출될 스프라이트 (없으면 이펙트 자리에서 방출)

        /// <summary>
        /// Replaces any earlier shape. Null is accepted.
        /// </summary>
        public void SetSpriteRenderer(SpriteRenderer spriteRenderer)
        {
            ShapeRenderer = spriteRenderer;
        }
    }
}
