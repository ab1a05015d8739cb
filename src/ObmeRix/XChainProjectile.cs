using System.Collections.Generic;

namespace ObmeRix
{
    /// <summary>
    /// 연쇄 발사체 정보
    /// 
    /// 처음 발사된 발사체(IsFirstChain)와 그 발사체가 맞힌 대상에서 이어서 발사되는 연쇄 발사체(IsAnotherChain)가 함께 사용합니다.
    /// 연쇄에 속한 발사체들과 이미 맞힌 대상을 기록해서, 연쇄 발사체가 같은 대상을 다시 고르지 않게 합니다.
    /// </summary>
    public class XChainProjectile
    {
        private int _index;
        private Character _owner;
        private AttackEntity _attackEntity;
        private RegisterTargetTypes _registerTargetType;
        private int _chainCount;
        /// <summary>
        /// This list, and Projectiles, may be shared with other chains through Replace.
        /// </summary>
        private List<Vital> _targets = new List<Vital>();

        public List<Projectile> Projectiles = new List<Projectile>();

        public int Index
        {
            get { return _index; }
        }

        public Character Owner
        {
            get { return _owner; }
        }

        public AttackEntity AttackEntity
        {
            get { return _attackEntity; }
        }

        /// <summary>
        /// 연쇄 발사체를 이어서 발사할 수 있는 최대 횟수
        /// </summary>
        public int ChainCount
        {
            get { return _chainCount; }
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        public void SetOwner(Character owner)
        {
            _owner = owner;
        }

        public void SetAttackEntity(AttackEntity attackEntity)
        {
            _attackEntity = attackEntity;
        }

        /// <summary>
        /// 새 연쇄를 시작합니다.
        /// </summary>
        public void Initialize(RegisterTargetTypes registerTargetType, int chainCount)
        {
            _registerTargetType = registerTargetType;
            _chainCount = chainCount;
            // New lists are created so that chains that shared the old lists keep their records.
            Projectiles = new List<Projectile>();
            _targets = new List<Vital>();
        }

        /// <summary>
        /// 다른 연쇄와의 연결을 끊고 비웁니다. (공유하던 기록은 지우지 않습니다)
        /// </summary>
        public void Reset(RegisterTargetTypes registerTargetType)
        {
            // Only this object is detached. Other chains still holding the old lists keep them
            // unchanged.
            _registerTargetType = registerTargetType;
            _chainCount = 0;
            Projectiles = new List<Projectile>();
            _targets = new List<Vital>();
        }

        /// <summary>
        /// 이어지는 연쇄 정보로 바꿉니다. 발사체와 맞힌 대상의 기록을 함께 사용합니다.
        /// </summary>
        public void Replace(XChainProjectile chainProjectile)
        {
            if (chainProjectile == null)
            {
                return;
            }

            _registerTargetType = chainProjectile._registerTargetType;
            _chainCount = chainProjectile._chainCount;
            // The lists are shared by reference, so projectiles and targets added afterwards are
            // seen by both chains.
            Projectiles = chainProjectile.Projectiles;
            _targets = chainProjectile._targets;
        }

        public void AddProjectile(Projectile projectile)
        {
            // Null and duplicate projectiles are ignored.
            if (projectile != null && !Projectiles.Contains(projectile))
            {
                Projectiles.Add(projectile);
            }
        }

        /// <summary>
        /// 연쇄 발사체가 맞힌 대상을 기록합니다.
        /// Infinity: 기록된 대상이 없을 때만 기록 (처음 맞힌 대상만 제외)
        /// </summary>
        public void AddTarget(Vital target)
        {
            // Null and already-recorded targets are ignored.
            if (target == null || _targets.Contains(target))
            {
                return;
            }

            // With Infinity only the first target is ever recorded. Later chains therefore skip
            // only that target and may hit the others again.
            if (_registerTargetType == RegisterTargetTypes.Infinity && _targets.Count > 0)
            {
                return;
            }

            _targets.Add(target);
        }

        public bool ContainsTarget(Vital target)
        {
            return _targets.Contains(target);
        }
    }
}
