/*
 * Hides a stage section behind a set of sprite renderers whose alpha is either set at once or
 * faded down to zero. The renderers are taken from the child objects when the array is empty at
 * init. SetAlpha, CheckAlpha and GetAlpha all walk the same array and skip null entries. FadeOut
 * first stops any running fade, then starts a coroutine that reads the current alpha and moves
 * every renderer toward zero each frame. The coroutine clears its own handle when it ends.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 스테이지 구역을 가리는 덮개
    /// - 플레이어가 구역에 들어가면 서서히 사라지고(FadeOut), 나가면 다시 가린다(SetAlpha).
    /// </summary>
    public class StageSectionCover : XBehaviour
    {
        public SpriteRenderer[] Renderers;

        private Coroutine _fadeOutCoroutine;

        public override void AutoGetComponents()
        {
            Renderers = GetComponentsInChildren<SpriteRenderer>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // An array filled in the inspector or by AutoGetComponents is kept as it is; only a
            // null or empty array leads to a lookup of child sprite renderers.
            if (Renderers == null || Renderers.Length == 0)
            {
                Renderers = GetComponentsInChildren<SpriteRenderer>();
            }
        }

        public void SetAlpha(float alpha)
        {
            if (Renderers == null)
            {
                return;
            }

            for (int i = 0; i < Renderers.Length; i++)
            {
                if (Renderers[i] != null)
                {
                    // Color is a struct, so the copy is changed and then assigned back; the RGB
                    // values stay as they were.
                    Color color = Renderers[i].color;
                    color.a = alpha;
                    Renderers[i].color = color;
                }
            }
        }

        /// <summary> 모든 덮개의 알파값이 alpha 인지 확인 </summary>
        public bool CheckAlpha(float alpha)
        {
            if (Renderers == null)
            {
                // With no array there is nothing that can differ, so the check passes.
                return true;
            }

            for (int i = 0; i < Renderers.Length; i++)
            {
                if (Renderers[i] != null && !Mathf.Approximately(Renderers[i].color.a, alpha))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary> 현재 알파값에서 duration 동안 서서히 사라진다 </summary>
        public void FadeOut(float duration)
        {
            // Stopping first keeps two fades from driving the same renderers at once.
            StopFadeOut();

            _fadeOutCoroutine = StartXCoroutine(ProcessFadeOut(duration));
            if (_fadeOutCoroutine == null)
            {
                // 비활성화 상태에서는 연출 없이 바로 사라진다.
                SetAlpha(0f);
            }
        }

        public void StopFadeOut()
        {
            StopXCoroutine(ref _fadeOutCoroutine);
        }

        private IEnumerator ProcessFadeOut(float duration)
        {
            // The start value comes from the first non-null renderer, so renderers whose alpha
            // differs from it jump to the shared value on the first step.
            float startAlpha = GetAlpha();
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                // Waiting first means the first change lands one frame later. For example, with a
                // start of 0.8 and a duration of 1, after 0.25 s the alpha is 0.6.
                yield return null;

                elapsedTime += Time.deltaTime;
                SetAlpha(Mathf.Lerp(startAlpha, 0f, elapsedTime / duration));
            }

            // Elapsed time usually passes duration, so the final value is forced to exactly 0. A
            // duration of 0 or less skips the loop and lands here at once, which also keeps the
            // division inside the loop from using zero.
            SetAlpha(0f);
            _fadeOutCoroutine = null;
        }

        private float GetAlpha()
        {
            if (Renderers != null)
            {
                for (int i = 0; i < Renderers.Length; i++)
                {
                    if (Renderers[i] != null)
                    {
                        return Renderers[i].color.a;
                    }
                }
            }
            // With no usable renderer the result is 0, so such a fade starts from 0.
            return 0f;
        }
    }
}
