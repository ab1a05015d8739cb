/*
 * Turns animation clip events into CharacterAnimator.IsAttacking: the start handler switches the
 * flag on, and the end handler switches it off.
 */
namespace ObmeRix
{
    /// <summary>
    /// 공격 애니메이션의 '공격 중' 구간을 알리는 애니메이션 이벤트를 받습니다.
    /// 애니메이터와 같은 게임오브젝트에 붙어, 클립의 이벤트로 CharacterAnimator.IsAttacking을 켜고 끕니다.
    /// </summary>
    public class AnimationAttackingEvent : XBehaviour
    {
        public CharacterAnimator characterAnimator;

        public override void AutoGetComponents()
        {
            characterAnimator = GetComponent<CharacterAnimator>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (characterAnimator == null)
            {
                characterAnimator = GetComponent<CharacterAnimator>();
            }
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // Clearing the flag on disable keeps IsAttacking from staying true when the object is
            // switched off between the start and end events.
            SetAttacking(false);
        }

        protected virtual void CallAttackingStartAnimationEvent()
        {
            SetAttacking(true);
        }

        protected virtual void CallAttackingEndAnimationEvent()
        {
            SetAttacking(false);
        }

        private void SetAttacking(bool isAttacking)
        {
            // Without a CharacterAnimator on the same object, these events change nothing.
            if (characterAnimator != null)
            {
                characterAnimator.IsAttacking = isAttacking;
            }
        }
    }
}
