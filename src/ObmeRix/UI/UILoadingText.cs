/*
 * Animates a "Loading" label with zero to three trailing dots, moving one step every IntervalTime
 * seconds while the object is active in the hierarchy.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UILoadingText : UCBaseText
    {
        public float IntervalTime = 0.10f;

        private int m_ellipsisCount;
        private StringBuilder m_stringBuilder;

        protected override void OnStart()
        {
            base.OnStart();

            m_stringBuilder = new StringBuilder();
            m_ellipsisCount = 0;

            StartXCoroutine(ProcessEllipsis());
        }

        private IEnumerator ProcessEllipsis()
        {
            // IntervalTime is read once when the coroutine starts, so later changes have no
            // effect.
            WaitForSeconds wait = new WaitForSeconds(IntervalTime);

            while (this.ActiveInHierarchy)
            {
                m_stringBuilder.Clear();
                m_stringBuilder.Append("Loading");

                for (int i = 0; i < m_ellipsisCount; i++)
                {
                    m_stringBuilder.Append(".");
                }

                SetText(m_stringBuilder.ToString());

                yield return wait;

                // Count goes 0, 1, 2, 3, then wraps to 0. This gives "Loading", "Loading.",
                // "Loading..", "Loading..." and repeats.
                m_ellipsisCount++;

                if (m_ellipsisCount > 3)
                {
                    m_ellipsisCount = 0;
                }
            }
        }
    }
}
