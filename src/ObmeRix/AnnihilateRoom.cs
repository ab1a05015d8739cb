/*
 * Battle room whose mission is to kill every monster. Starting the battle resets the wave counter,
 * activates the section, fires the start callback and starts the wave, then announces that the
 * mission has started. Ending the battle announces that the mission succeeded. Both announcements
 * are global UI mission events that carry KillAllMonsters.
 */
using UnityEngine;

namespace ObmeRix
{
    public class AnnihilateRoom : XRoom
    {
        public override BattleTypes BattleType { get { return BattleTypes.Annihilate; } }

        public override void StartBattle()
        {
            base.StartBattle();

            // Reset before StartWave runs, so the counter starts at zero every time the battle is
            // started.
            currentWave = 0;

            // 구역 활성화
            ActivateSection();
            // 스테이지 방 활성화 완료(시작 콜백)
            CallStartBattleCallback();
            // 웨이브 시작
            StartWave();

            // Called here only after the section, the start callback and the wave are all set up.
            StartedBattle();
        }

        public override void StartedBattle()
        {
            base.StartedBattle();

            // 미션 : 전투 시작
            SendGlobalEventMissionStarted();

            // 전투가 종료중이 아니라면 : 타이머 재시작 (EndBattle() 이후 다시 시작할 때 )
            if (!GameApp.data.progress.IsBattleEnd)
            {
                GameApp.data.progress.OnStartBattle();

                SendGlobalEventBattleStarted();
            }
        }

        public override void EndBattle()
        {
            base.EndBattle();

            // 미션 : 전투 성공
            SendGlobalEventMissionSuccessed();
        }

        protected void SendGlobalEventMissionStarted()
        {
            // The mission is fixed to KillAllMonsters for this room type; the success event below
            // uses the same value.
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_START, BattleMissions.KillAllMonsters);
        }

        protected void SendGlobalEventMissionSuccessed()
        {
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, BattleMissions.KillAllMonsters);
        }
    }
}
