/*
 * NextTimer schedules a callback after a delay by starting a coroutine on one shared runner
 * component. GetRunner creates that runner on first use and makes a new one if the old one was
 * destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    //
    // 컴포넌트 없이 쓰는 코루틴. 씬이 바뀌어도 남는 실행기 오브젝트에서 돌립니다.
    //
    public static class CoroutineEx
    {
        private class Runner : MonoBehaviour
        {
        }

        private static Runner s_runner;

        /// <summary>
        /// time 초(게임 시간) 뒤에 callback 을 호출합니다.
        /// </summary>
        public static Coroutine NextTimer(float time, Action callback)
        {
            return GetRunner().StartCoroutine(ProcessNextTimer(time, callback));
        }

        private static IEnumerator ProcessNextTimer(float time, Action callback)
        {
            yield return new WaitForSeconds(time);

            if (callback != null)
            {
                callback();
            }
        }

        private static Runner GetRunner()
        {
            // Unity's overloaded null check is also true once the runner object has been
            // destroyed, so a new runner is made instead of using a dead one.
            if (s_runner == null)
            {
                GameObject runnerObject = new GameObject("CoroutineEx");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                s_runner = runnerObject.AddComponent<Runner>();
            }
            return s_runner;
        }
    }
}
