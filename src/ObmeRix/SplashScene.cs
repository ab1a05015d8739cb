/*
 * Switches to the title scene after an optional delay. _isChanging is set on the first call and
 * never reset, so later calls are ignored.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix {
    //
    // 스플래시 씬. 로고가 끝나면(HUDSplashScene) 타이틀 씬으로 이동합니다.
    //
    public class SplashScene : XBehaviour {

        private bool _isChanging;

        public void ChangeSceneWithDelay(float delay) {
            if (_isChanging) {
                return;
            }

            _isChanging = true;
            StartCoroutine(ProcessChangeScene(delay));
        }

        private IEnumerator ProcessChangeScene(float delay) {
            // A zero or negative delay skips the wait and changes scene on the coroutine's first
            // step.
            if (delay > 0.0f) {
                yield return new WaitForSeconds(delay);
            }

            GameApp.ChangeScene(GameApp.TITLE_SCENE_NAME);
        }
    }
}
