/*
 * Displays a stack with two bars. One fills by the ratio of the current stack to the maximum. The
 * other is a timer that drains and, when it ends, deactivates the gauge and runs a completion
 * callback. Initialize reads the maximum from stack data, and SetDuration should be called before
 * the timer starts.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UIStackGauge : XBehaviour
    {
        public StackNames StackName;
        public string StackNameString;

        public UIProgressBar TimeProgressBar;
        public UIProgressBar StackProgressBar;

        /// <summary>
        /// Last fill rate, used as the start point of the next increase animation. Deactivate
        /// resets it to zero, so a reactivated gauge fills from empty.
        /// </summary>
        private float prevStackRate;

        private Data.StackData stackData;
        private int maxStack;
        private UnityAction onCompletedCallback;
        private float duration;

        public void Initialize()
        {
            stackData = Data.JsonDataManager.FindStackDataClone(StackName);

            if (stackData != null)
            {
                // When no stack data is found, maxStack keeps its previous value.
                SetMaxStack(stackData.MaxCount);
            }
        }

        public void Activate()
        {
            SetActive(true);
        }

        public void Deactivate()
        {
            prevStackRate = 0.0f;
            SetActive(false);
        }

        public void SetMaxStack(int maxStack)
        {
            this.maxStack = maxStack;
        }

        public void SetDuration(float duration)
        {
            this.duration = duration;
        }

        public void Increase(int currentStack)
        {
            if (StackProgressBar != null)
            {
                // Example: a stack of 3 with a maximum of 5 animates the bar from the previous
                // rate to 0.6.
                float rate = (float)currentStack / (float)maxStack;
                StackProgressBar.Increase(prevStackRate, rate);
                prevStackRate = rate;
            }
        }

        public void StartTimer()
        {
            if (TimeProgressBar != null)
            {
                TimeProgressBar.SetFillAmount(1.0f);
                // The bar is refilled to full and drains toward zero over duration, with
                // OnDecrease as the end callback.
                TimeProgressBar.DecreaseProgressBar(0.0f, duration, OnDecrease);
            }
        }

        public void StopTimer()
        {
            if (TimeProgressBar != null)
            {
                TimeProgressBar.StopAllProgressCoroutines();
            }
        }

        public void RestartTimer()
        {
            if (TimeProgressBar != null)
            {
                // Stopping first cancels the running drain, so only one countdown is active.
                StopTimer();
                StartTimer();
            }
        }

        public void SetCompletedCallback(UnityAction action)
        {
            onCompletedCallback = action;
        }

        private void OnDecrease()
        {
            // Deactivate runs before the callback, so the callback sees the gauge already hidden
            // and its fill rate reset.
            Deactivate();

            if (onCompletedCallback != null)
            {
                onCompletedCallback();
            }
        }
    }
}
