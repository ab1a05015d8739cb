/*
 * Owns the StageSection children, numbers them by their order in the hierarchy and chooses their
 * starting states. In OnStart, if progress says a battle is ready, started or ended, every section
 * is completed and base.OnStart is not called. Otherwise, on STAGE_STARTED, sections whose SID is
 * in the progress used-object list are completed, the section at index 0 is Entered and the rest
 * are Exited.
 */
using UnityEngine;

namespace ObmeRix
{
    public class StageSectionGroup : XBehaviour
    {
        public StageSection[] Sections;

        #region Base

        public override void AutoGetComponents()
        {
            Sections = GetComponentsInChildren<StageSection>();
        }

        /// <summary>
        /// GetComponentsInChildren returns components in hierarchy order, so Index follows the
        /// sections' order under this object.
        /// </summary>
        public override void AutoSetting()
        {
            if (Sections != null)
            {
                for (int i = 0; i < Sections.Length; i++)
                {
                    Sections[i].Index = i;
                }
            }
        }

        protected override void OnStart()
        {
            if (CheckActivationOfStageSection() == false)
            {
                CompleteAllSections();
                return;
            }

            base.OnStart();
        }

        #endregion

        /// <summary>
        /// 상태에 따라, 일부 StageSectionGroup의 기능을 활성화 할 것인지 확인합니다.
        /// </summary>
        private bool CheckActivationOfStageSection()
        {
            // Any one of the three battle flags is enough to skip normal section activation.
            if (GameApp.data.progress.IsBattleReady) { return false; }
            if (GameApp.data.progress.IsBattleStart) { return false; }
            if (GameApp.data.progress.IsBattleEnd) { return false; }
            return true;
        }

        /// <summary>
        /// Each CompleteSection call also records that section's SID as used.
        /// </summary>
        private void CompleteAllSections()
        {
            for (int i = 0; i < Sections.Length; i++)
            {
                Sections[i].CompleteSection();
            }
        }

        #region Global Event

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        private void OnStageStarted()
        {
            if (Sections == null)
            {
                return;
            }

            // The SID check comes before the index test. So if section 0 is already used it is
            // Completed, and section 1 is still set to Exited rather than Entered.
            for (int i = 0; i < Sections.Length; i++)
            {
                // Section 이 사용된 상태는 Completed 상태로 보이게 설정
                if (GameApp.data.progress.ContainsUsedObject(Sections[i].SID))
                {
                    Sections[i].CompleteSection();
                    continue;
                }

                if (i == 0)
                {
                    // 플레이어가 입장하기 전이어도, 첫번째 섹션은 몬스터 스포너 작동 되게..
                    Sections[i].SetState(StageSection.SectionStates.Entered);
                }
                else
                {
                    // 나머지는 몬스터 스포너 작동전까지 비활성화
                    Sections[i].SetState(StageSection.SectionStates.Exited);
                }
            }
        }

        #endregion
    }
}
