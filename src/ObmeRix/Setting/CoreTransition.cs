/*
 * Plays a named Animator state, then destroys its own GameObject after Duration seconds. Play
 * looks up the Animator lazily and still schedules destruction when no Animator exists. Any
 * earlier destroy coroutine is handed to StopXCoroutine before a new one is started and stored.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix.Setting
{
    /// <summary>
    /// 코어 쇼케이스를 작동했을 때 화면에 재생되는 코어 타입별 전환 연출.
    /// 재생이 끝나면 스스로 제거된다.
    /// </summary>
    public class CoreTransition : XBehaviour
    {
        public Animator Animator;
        public string StateName = "Play";
        public float Duration = 1.0f;

        private Coroutine _playCoroutine;

        public override void AutoGetComponents()
        {
            Animator = GetComponent<Animator>();
        }

        public void Play()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }

            if (Animator != null)
            {
                Animator.Play(StateName);
            }

            StopXCoroutine(ref _playCoroutine);
            _playCoroutine = StartXCoroutine(ProcessDestroy());
        }

        private IEnumerator ProcessDestroy()
        {
            // WaitForSeconds follows scaled game time, so a timeScale of zero keeps the object
            // alive.
            yield return new WaitForSeconds(Duration);

            _playCoroutine = null;
            Destroy(gameObject);
        }
    }
}
