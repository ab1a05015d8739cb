/*
 * Tracks live Projectile instances in a list so a stage can be cleared in one call. Add skips null
 * and already-listed entries, and DestroyAll empties the list, then despawns each non-null entry.
 */
using System.Collections.Generic;

namespace ObmeRix
{
    /// <summary>
    /// 생성되어 있는 발사체 목록
    /// 발사체는 풀에서 생성될 때 등록되고 사라질 때 해제됩니다.
    /// </summary>
    public class ProjectileManager : XBehaviour
    {
        public static ProjectileManager Instance;

        private readonly List<Projectile> _projectiles = new List<Projectile>();

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // The static is cleared only while it still points here, so releasing an older manager
            // after a newer one ran OnInit keeps the newer reference.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void Add(Projectile projectile)
        {
            if (projectile != null && !_projectiles.Contains(projectile))
            {
                _projectiles.Add(projectile);
            }
        }

        public void Remove(Projectile projectile)
        {
            _projectiles.Remove(projectile);
        }

        /// <summary>
        /// 모든 발사체를 없앱니다. (스테이지 정리)
        /// </summary>
        public void DestroyAll()
        {
            // The loop runs over a copy taken before clearing, so Add or Remove calls made during
            // Despawn cannot change the collection being looped over.
            Projectile[] projectiles = _projectiles.ToArray();
            _projectiles.Clear();

            for (int i = 0; i < projectiles.Length; i++)
            {
                if (projectiles[i] != null)
                {
                    projectiles[i].Despawn();
                }
            }
        }
    }
}
