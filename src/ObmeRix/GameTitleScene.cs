/*
 * Title scene controller that moves to GameMain once, after an optional delay, or quits the
 * application.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix {
    //
    // 타이틀 씬. 게임 시작(HUDTitleScene)시 GameMain 씬으로 이동하고, 종료시 게임을 끝냅니다.
    //
    public class GameTitleScene : XBehaviour {

        private bool _isChanging;

        public void ChangeSceneWithDelay(float delay) {
            // _isChanging is never reset, so repeated requests start only one scene change.
            if (_isChanging) {
                return;
            }

            _isChanging = true;
            StartCoroutine(ProcessChangeScene(delay));
        }

        private IEnumerator ProcessChangeScene(float delay) {
            // When the delay is zero or less, there is no wait and the load is requested in the
            // coroutine's first step.
            if (delay > 0.0f) {
                yield return new WaitForSeconds(delay);
            }

            GameApp.ChangeScene(GameApp.GAME_MAIN_SCENE_NAME);
        }

        public void GameQuit() {
            Application.Quit();
        }
    }
}
