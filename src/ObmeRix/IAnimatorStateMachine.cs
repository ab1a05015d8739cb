using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 상태 머신 행동 인터페이스
    /// </summary>
    public interface IAnimatorStateMachine
    {
        /// <summary>
        /// 상태에 처음 진입할 때 호출.
        /// </summary>
        void OnAnimatorStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);

        /// <summary>
        /// 상태에서 처음 벗어날 때 호출.
        /// </summary>
        void OnAnimatorStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
