/*
 * Forwards the Animator's state enter and exit callbacks to every IAnimatorStateMachine component
 * on the animator's GameObject, in the order GetComponents returns them.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 상태 머신 행동
    /// 애니메이터 컨트롤러에 붙어서, 상태의 진입과 종료를 애니메이터 오브젝트의 IAnimatorStateMachine 들에게 전달한다.
    /// </summary>
    public class AnimatorStateMachineBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The components are fetched on every callback, so listeners added later are reached.
            // If none are found, the call does nothing.
            foreach (IAnimatorStateMachine stateMachine in animator.GetComponents<IAnimatorStateMachine>())
            {
                stateMachine.OnAnimatorStateEnter(animator, stateInfo, layerIndex);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            foreach (IAnimatorStateMachine stateMachine in animator.GetComponents<IAnimatorStateMachine>())
            {
                stateMachine.OnAnimatorStateExit(animator, stateInfo, layerIndex);
            }
        }
    }
}
