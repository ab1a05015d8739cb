/*
 * Wraps the Animator setters so a value is written only after a linear search of
 * animator.parameters finds the name. Each wrapper returns whether the value was set.
 */
using UnityEngine;

namespace ObmeRix
{
    //
    // 애니메이터에 파라미터가 있을 때만 값을 바꾸는 도우미. (없는 파라미터 경고 방지)
    // 바꿨으면 true 를 반환합니다.
    //
    public static class AnimatorEx
    {
        public static bool UpdateAnimatorTriggerIfExists(this Animator animator, string parameterName)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetTrigger(parameterName);
                return true;
            }
            return false;
        }

        public static bool UpdateAnimatorFloatIfExists(this Animator animator, string parameterName, float value)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetFloat(parameterName, value);
                return true;
            }
            return false;
        }

        public static bool UpdateAnimatorBoolIfExists(this Animator animator, string parameterName, bool value)
        {
            if (HasParameter(animator, parameterName))
            {
                animator.SetBool(parameterName, value);
                return true;
            }
            return false;
        }

        private static bool HasParameter(Animator animator, string parameterName)
        {
            // A null animator or an empty name gives false, and nothing is set.
            if (animator == null || string.IsNullOrEmpty(parameterName))
            {
                return false;
            }

            // The parameter array is read on every call, so each call costs one pass over all
            // parameters.
            AnimatorControllerParameter[] parameters = animator.parameters;
            if (parameters == null)
            {
                return false;
            }

            // Matching goes by name alone. The parameter's type is not compared with the setter
            // being used.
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
