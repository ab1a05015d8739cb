/*
 * Drives cinematic letterbox bars by setting the height of every child image at once, either
 * immediately or through an eased tween over a duration. m_targetHeight holds the last height
 * applied, and the next tween starts from it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UICinematicsLetterBox : XBehaviour
    {
        #region Variables
        public float DefaultDuration = 0.5f;
        public UCBaseImage[] LetterBoxs;

        private Coroutine _moveCoroutine;
        private float m_maxHeight;
        private float m_targetHeight;
        #endregion

        #region UnityMethods
        protected override void OnInit()
        {
            base.OnInit();

            // The bars are collected from the children, and all of them start at height zero.
            this.LetterBoxs = transform.GetComponentsInChildren<UCBaseImage>();
            if (this.LetterBoxs != null)
            {
                for (int i = 0; i < this.LetterBoxs.Length; i++)
                {
                    this.LetterBoxs[i].SetHeight(0f);
                }
            }
        }
        #endregion

        #region Method
        public void ResetHeight()
        {
            this.m_targetHeight = 0f;

            for (int i = 0; i < this.LetterBoxs.Length; i++)
            {
                this.LetterBoxs[i].SetHeight(this.m_targetHeight);
            }
        }

        public void SetHeight(float height)
        {
            this.m_targetHeight = height;

            for (int i = 0; i < this.LetterBoxs.Length; i++)
            {
                this.LetterBoxs[i].SetHeight(m_targetHeight);
            }
        }

        public void StartMove(float height, float duration)
        {
            // A near-zero duration would divide by zero in the tween, so the height is applied
            // directly instead.
            if (!Mathf.Approximately(0f, duration))
            {
                // Only the latest coroutine is stored, and that is the one EndMove stops.
                this._moveCoroutine = StartXCoroutine(this.TweenToRoutine(height, duration));
            }
            else
            {
                this.SetHeight(height);
            }
        }

        public void EndMove()
        {
            StopXCoroutine(ref this._moveCoroutine);
        }
        #endregion

        #region Animation
        IEnumerator TweenToRoutine(float targetHeight, float duration)
        {
            var wait = new WaitForEndOfFrame();

            float elapsedTime = 0f;
            float value = 0f;
            // Starting from the last applied height lets a new tween continue from where the bars
            // currently are.
            float initialHeight = this.m_targetHeight;
            float newHeight = this.m_targetHeight;

            while (elapsedTime <= duration)
            {
                elapsedTime += Time.deltaTime;

                // Example: with a duration of 0.5, after 0.25 s the value is 0.5, and OutQuad puts
                // the height three quarters of the way from the start to the target.
                value = Mathf.Clamp01(elapsedTime / duration);
                newHeight = Easing.EasingByType(Easing.Type.OutQuad, initialHeight, targetHeight, value);

                this.SetHeight(newHeight);
                yield return wait;
            }

            // The final set lands exactly on the target, because the last loop step may stop short
            // of it.
            this.SetHeight(targetHeight);
            yield return wait;
        }
        #endregion
    }
}
