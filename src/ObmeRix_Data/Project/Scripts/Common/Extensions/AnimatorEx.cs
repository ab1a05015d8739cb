using UnityEngine;

namespace ObmeRix
{
    //
    // 애니메이터에 파라미터가 있을 때만 값을 바꾸는 도우미. (없는 파라미터 경고 방지)
    //
    public static class AnimatorEx
    {
        public static void UpdateAnimatorTriggerIfExists(this Animator animator, string parameterName)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetTrigger(parameterName);
            }
        }

        public static void UpdateAnimatorFloatIfExists(this Animator animator, string parameterName, float value)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetFloat(parameterName, value);
            }
        }

        public static void UpdateAnimatorBoolIfExists(this Animator animator, string parameterName, bool value)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetBool(parameterName, value);
            }
        }

        private static bool HasParameter(Animator animator, string parameterName)
        {
            if (animator == null || string.IsNullOrEmpty(parameterName))
            {
                return false;
            }

            AnimatorControllerParameter[] parameters = animator.parameters;
            if (parameters == null)
            {
                return false;
            }

            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].name == parameterName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
