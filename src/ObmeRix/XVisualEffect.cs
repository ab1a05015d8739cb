using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// 시각 효과 (VFX). ResourcesManager.SpawnVFX로 스폰되고, Duration이 지나면 디스폰된다.
    /// </summary>
    public class XVisualEffect : AutoDespawn
    {
        public bool UseRegister;                // 스폰한 쪽이 등록해 두었다가 직접 디스폰한다 (반복되는 이펙트)
        public bool UseRotate;                  // 대상 방향으로 회전한다
        public bool UseParent;                  // 부모를 따라 다닌다
        public bool UseGround;                  // 스폰될 때 바닥에 붙는다

        public XAnimator Animator;              // 이펙트 애니메이터
        public VFXFollowObject FollowObject;    // 순서에 따라 위치를 잡는 오브젝트

        private const float DISTANCE_CHECK_TO_GROUND = 10.0f;

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        public override void AutoGetComponents()
        {
            Animator = GetComponentInChildren<XAnimator>();
            FollowObject = GetComponent<VFXFollowObject>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Falls back to lookups only when the inspector left the references empty.
            if (Animator == null)
            {
                Animator = GetComponentInChildren<XAnimator>();
            }

            if (FollowObject == null)
            {
                FollowObject = GetComponent<VFXFollowObject>();
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 부모를 설정한다. 부모가 있으면 부모의 위치에 붙는다.
        /// </summary>
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);

            // With no parent the effect keeps its world position; with one it snaps to the
            // parent's origin.
            if (parent != null)
            {
                localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// 애니메이터에 바라보는 방향을 알린다.
        /// </summary>
        public void SetDirection(bool facingRight)
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorFloat("DirectionalX", facingRight ? 1.0f : -1.0f);
            }
        }

        /// <summary>
        /// 좌우를 뒤집어 바라보는 방향을 맞춘다.
        /// </summary>
        public void SetFacingRight(bool facingRight)
        {
            Vector3 scale = localScale;
            // Abs keeps the size and sets only the sign: x = -2 with facingRight gives 2, and
            // calling again changes nothing.
            scale.x = Mathf.Abs(scale.x) * (facingRight ? 1.0f : -1.0f);
            localScale = scale;
        }

        /// <summary>
        /// 부모가 이미 뒤집혀 있으면 그만큼 되돌려 바라보는 방향을 맞춘다.
        /// </summary>
        public void SetFacingRight(Transform parent, bool facingRight)
        {
            // A null parent counts as facing right. Under a mirrored parent the local flip is
            // inverted so the world facing still matches: facingRight true gives local x < 0.
            bool parentFacingRight = parent == null || parent.lossyScale.x >= 0.0f;
            SetFacingRight(facingRight == parentFacingRight);
        }

        /// <summary>
        /// 오른쪽(뒤집혀 있으면 왼쪽)이 direction을 향하도록 회전한다.
        /// </summary>
        public void Rotate(Vector3 direction)
        {
            // A zero direction has no angle; the rotation is left as it is.
            if (direction.x == 0.0f && direction.y == 0.0f)
            {
                return;
            }

            float angle;
            // Mirrored on x, local right points left, so the direction is negated: (0, 1) gives
            // 90° unmirrored and -90° mirrored, both ending up pointing up.
            if (lossyScale.x < 0.0f)
            {
                angle = Mathf.Atan2(-direction.y, -direction.x) * Mathf.Rad2Deg;
            }
            else
            {
                angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            }

            transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        }

        /// <summary>
        /// 바닥에 붙는 이펙트면 아래의 지형 위로 옮긴다.
        /// </summary>
        public void RefreshGround()
        {
            if (!UseGround)
            {
                return;
            }

            // Looks only 10 units down and only at the collision layer; with no hit the effect
            // stays put. z is kept.
            RaycastHit2D hit = Physics2D.Raycast(position, Vector2.down, DISTANCE_CHECK_TO_GROUND, GameLayer.Mask.Collision);
            if (hit.collider != null)
            {
                position = new Vector3(hit.point.x, hit.point.y, position.z);
            }
        }

        public void SetAnimatorLevelParameter(int level)
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorFloat("Level", level);
            }
        }

        public void SetAnimatorEnhanceParameter(int enhance)
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorFloat("Enhance", enhance);
            }
        }

        /// <summary>
        /// 파티클이 방출될 스프라이트(캐릭터의 몸)를 설정한다.
        /// </summary>
        public void SetSpriteRendererOfParticles(SpriteRenderer spriteRenderer)
        {
            // Only particle systems among the current children get the renderer.
            ParticleEffects2D[] particles = GetComponentsInChildren<ParticleEffects2D>();
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].SetSpriteRenderer(spriteRenderer);
            }
        }

        public void RegisterCallbackDespawn(UnityAction action)
        {
            RegisterDespawnEvent(action);
        }

        public void UnregisterCallbackDespawn(UnityAction action)
        {
            despawnEvent -= action;
        }
    }
}
