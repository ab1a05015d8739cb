/*
 * Plays animations for tutorial steps. The first two methods act only when IsPlayer is set and
 * target the player character from CharacterManager, one by trigger and one by animation name. The
 * third method plays a named animation on whichever character it is given.
 */
namespace ObmeRix
{
    public class TutorialAnimationPlayer : XBehaviour
    {
        // 변수들.
        public bool IsPlayer;
        public PlayerAnimatorTriggers AnimationTrigger;

        /// <summary>
        /// 애니메이션을 실행.
        /// </summary>
        public void PlayAnimation()
        {
            // With IsPlayer false, both player overloads do nothing.
            if (IsPlayer)
            {
                if (CharacterManager.playerCharacter != null &&
                    CharacterManager.playerCharacter.characterAnimator != null)
                {
                    CharacterManager.playerCharacter.characterAnimator.PlayAnimationWithTrigger(AnimationTrigger);
                }
            }
        }

        /// <summary>
        /// 애니메이션을 실행.
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            if (IsPlayer)
            {
                if (CharacterManager.playerCharacter != null)
                {
                    CharacterManager.playerCharacter.characterAnimator.PlayAnimation(animationName);
                }
            }
        }

        /// <summary>
        /// 애니메이션을 실행.
        /// </summary>
        public void PlayAnimationWithCharacter(Character target, string animationName)
        {
            if (target != null)
            {
                target.characterAnimator.PlayAnimation(animationName);
            }
        }
    }
}
