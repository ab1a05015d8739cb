using System.Collections;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix {
    //
    // GameMain 씬. 현재 스테이지(GameApp.data.stage)의 프리팹(StageAsset.stagePrefab)을 띄우고 스테이지를 시작합니다.
    // 스테이지 이동(COMMAND_MOVE_*)은 GameApp이 data.stage를 옮기고 이 씬을 다시 불러옵니다.
    //
    public class GameMainScene : XBehaviour {

        public StageSystem Stage;

        protected override void OnStart() {
            base.OnStart();

            StartXCoroutine(ProcessStartStage());
        }

        private IEnumerator ProcessStartStage() {
            StageAsset stageAsset = AssetManager.GetCurrentStageAsset();
            if (stageAsset == null || stageAsset.stagePrefab == null) {
                Log.Error("스테이지 프리팹을 찾을 수 없습니다. stageName: {0}", GameApp.data.stage.CurrentStageName);
                yield break;
            }

            GameObject stageObject = Instantiate(stageAsset.stagePrefab);
            // Instantiate gives the copy a "(Clone)" suffix, so the prefab name is restored here.
            stageObject.name = stageAsset.stagePrefab.name;
            // Searches the root and its children. If nothing is found, the spawned stage object
            // stays in the scene but the stage never starts.
            Stage = stageObject.GetComponentInChildren<StageSystem>();
            if (Stage == null) {
                Log.Error("스테이지 프리팹에 StageSystem이 없습니다. stageName: {0}", GameApp.data.stage.CurrentStageName);
                yield break;
            }

            // 스테이지의 오브젝트들이 깨어난(Awake) 다음, 그들의 Start보다 먼저 스테이지를 시작합니다.
            // (StartStage가 정리한 상태를 Start가 봅니다: 전투가 끝난 스테이지에서는 MonsterSpawnerManager가 먼저 비활성화되어,
            //  완료 처리되는 구역들이 포트를 다시 전투 준비 상태로 되돌리지 않습니다.)
            Stage.StartStage();
        }
    }
}
