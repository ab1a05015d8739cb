using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 캐릭터에 적용할 강제 이동(FV) 한 건의 정보
    /// FV 데이터, 움직일 캐릭터(Owner), FV를 일으킨 캐릭터(Caster), 발사체, 방향, 함께 적용할 버프를 담습니다.
    /// Character.SetForceVelocity → PhysicsController가 이 정보로 캐릭터를 움직입니다.
    /// </summary>
    public class ForceVelocityMover
    {
        private ForceVelocityData _data;
        private int _tid;
        private Character _owner;
        private Character _caster;
        private Projectile _projectile;
        private Vector3 _direction;
        private BuffNames _fvBuff = BuffNames.None;

        public ForceVelocityData Data
        {
            get { return _data; }
        }

        public int TID
        {
            get { return _tid; }
        }

        public Character Owner
        {
            get { return _owner; }
        }

        public Character Caster
        {
            get { return _caster; }
        }

        public BuffNames FVBuff
        {
            get { return _fvBuff; }
        }

        /// <summary>
        /// FV가 가로로 움직이는 방향이 오른쪽인지
        /// 방향이 지정되었으면 그 방향, 발사체가 있으면 발사체의 발사 방향, 그 외에는 시전자(없으면 소유자)가 바라보는 방향을 따릅니다.
        /// </summary>
        public bool FacingRight
        {
            get
            {
                // A near-zero x counts as no direction given, so a default Vector3 falls through
                // to the projectile, caster and owner in turn.
                if (Mathf.Approximately(_direction.x, 0f) == false)
                {
                    return _direction.x > 0f;
                }
                if (_projectile != null)
                {
                    return _projectile.FacingRightAtLaunch;
                }
                if (_caster != null)
                {
                    return _caster.FacingRight;
                }
                if (_owner != null)
                {
                    return _owner.FacingRight;
                }
                // With nothing set, the direction defaults to right.
                return true;
            }
        }

        /// <summary>
        /// 적용할 속도. 데이터의 가로 속도는 FacingRight 방향으로 바꿉니다.
        /// </summary>
        public Vector2 Velocity
        {
            get
            {
                // Without data there is nothing to apply, so the speed is zero.
                if (_data == null)
                {
                    return Vector2.zero;
                }

                // The data stores speed facing right; the horizontal sign is flipped when
                // FacingRight is false.
                return VectorEx.ApplyFacingRight(_data.ForceVelocity, FacingRight);
            }
        }

        public void SetOwner(Character owner)
        {
            _owner = owner;
        }

        public void SetCaster(Character caster)
        {
            _caster = caster;
        }

        public void SetProjectile(Projectile projectile)
        {
            _projectile = projectile;
        }

        public void SetDirection(Vector3 direction)
        {
            _direction = direction;
        }

        public void SetFVBuff(BuffNames buffName)
        {
            _fvBuff = buffName;
        }

        /// <summary>
        /// FV 데이터를 불러옵니다. 데이터가 없으면 TID는 0이 되어 적용되지 않습니다.
        /// </summary>
        public void SetUp(FVNames forceVelocityName)
        {
            // State is cleared first so a None name or a failed lookup leaves TID 0 and no data.
            _tid = 0;
            _data = null;

            if (forceVelocityName == FVNames.None)
            {
                return;
            }

            int forceVelocityTID = BitConvert.Enum32ToInt(forceVelocityName);
            // Uses a cloned entry, so this mover's data is separate from the lookup table.
            _data = JsonDataManager.FindForceVelocityDataClone(forceVelocityTID);
            if (_data == null)
            {
                Log.Error("강제 이동 데이터를 찾을 수 없습니다. {0}", forceVelocityName);
                return;
            }

            _tid = forceVelocityTID;
        }
    }
}
