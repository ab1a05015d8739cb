using Lean.Pool;
using UnityEngine;
using DG.Tweening;
namespace ObmeRix
{
    // 연구원 : 연구실에서 등장하는 NPC
    public class Researcher : NPC
    {
        #region Property
        public override DialogNames DialogName => DialogNames.Researcher;
        #endregion

        //-------------------------------------------------------------
        //  객체 제어 / Spawn - Interaction - Operation - Dialog
        //-------------------------------------------------------------

        public override void Unlock()
        {
            base.Unlock();
            // Researcher에 대한 조우 튜토리얼이 완료되기 전까지만 Exclamation을 Spawn합니다.
            if (!CheckCompleteTutorial(TutorialNames.LookInsideResearcher))
            {
                SpawnExclamation();
            }
        }

        /// <summary>
        /// NPC 대사를 수행합니다.
        /// </summary>
        public override void Operate()
        {
            base.Operate();
            StartOpenDialog();
        }

        /// <summary>
        /// The dialog runs once. Closing it completes the encounter tutorial and removes the
        /// researcher together with its interaction and exclamation.
        /// </summary>
        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();
            Operated();

            // 조우 튜토리얼 Complete.
            CompleteTutorial(TutorialNames.LookInsideResearcher);

            // 대화가 End 된 이후 Researcher 삭제
            Despawn();
            DespawnInteraction();
            DespawnExclamation();
        }

        /// <summary>
        /// Needs the encounter tutorial to be done and the NPC to be unlocked. The base checks are
        /// never consulted.
        /// </summary>
        public override bool TrySpawnInteraction()
        {
            if (!CheckCompleteTutorial(TutorialNames.LookInsideResearcher))
            {
                return false;
            }

            if (IsLocked)
            {
                return false;
            }

            return true;
        }
    }
}
