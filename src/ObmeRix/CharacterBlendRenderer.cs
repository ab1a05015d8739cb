/*
 * Tints a character by writing a color into the "_BlendColor" shader property of its sprite and,
 * unless disabled, its child sprites, for a timed, flashing or lasting effect.
 * SetBlendColor(ColorNames) filters the requested name and looks up its color data. It then either
 * starts the matching timer or, if an effect is already active, lets priority and type decide
 * whether to restart it. The coroutines write the color and finish with ResetBlendColor, which
 * clears the tint and drops the active data. The active ColorData and the two coroutine handles
 * are the state these steps share.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 하위에 sprite renderer가 여러개 존재할 경우.
    /// </summary>
    public class CharacterBlendRenderer : XBehaviour
    {
        public Character Owner;
        public SpriteRenderer Renderer;
        public SpriteRenderer[] ChildrenRenderers;
        public List<ColorNames> CustomColors = new List<ColorNames>();

        public bool NotUseChildren;

        /// <summary>
        /// The active effect; while it is null, the next request is accepted with no priority
        /// check.
        /// </summary>
        private ObmeRix.Data.ColorData _dataColor;

        private Coroutine _coroutineDuration;
        private Coroutine _coroutineRepeative;

        /// <summary>
        /// OnInit repeats these lookups only for fields that are still null, so references found
        /// here or assigned by hand are kept.
        /// </summary>
        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            Renderer = GetComponent<SpriteRenderer>();
            if (!NotUseChildren)
            {
                // GetComponentsInChildren also returns this object's own SpriteRenderer, so that
                // renderer is written twice on each color change.
                ChildrenRenderers = GetComponentsInChildren<SpriteRenderer>();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            if (Renderer == null)
            {
                Renderer = GetComponent<SpriteRenderer>();
            }

            if (!NotUseChildren)
            {
                if (this.ChildrenRenderers == null)
                {
                    ChildrenRenderers = GetComponentsInChildren<SpriteRenderer>();
                }
            }
        }

        /// <summary>
        /// Example: with an active Blend effect of priority 2, a request of priority 1 is ignored.
        /// A request of priority 2 or 3 swaps in the new data if the name differs and restarts the
        /// timer. With no active effect, the new data is stored and its timer starts.
        /// </summary>
        public void SetBlendColor(ColorNames newColorName)
        {
            if (!TrySetBlendColor(newColorName))
            {
                return;
            }

            ObmeRix.Data.ColorData dataNewBlendColor = ObmeRix.Data.JsonDataManager.FindColorDataClone(newColorName);

            if (this._dataColor != null &&
                dataNewBlendColor != null)
            {
                if (this._dataColor.Priority > dataNewBlendColor.Priority)
                {
                    return;
                }

                // Only an active Blend-type effect can be overlapped; an active effect of any
                // other type keeps running unchanged.
                if (this._dataColor.Type != ColorTypes.Blend)
                {
                    return;
                }

                if (this._dataColor.Name != newColorName)
                {
                    this._dataColor = dataNewBlendColor;
                }

                OverlapBlendColor();
                return;
            }

            // Reached when nothing is active or the lookup returned null; in the null case
            // _dataColor becomes null and StartBlendColorTimer returns at once.
            this._dataColor = dataNewBlendColor;
            StartBlendColorTimer();
        }

        /// <summary>
        /// An empty CustomColors list allows every name except None; a non-empty list allows only
        /// the names it holds.
        /// </summary>
        private bool TrySetBlendColor(ColorNames newColorName)
        {
            if (newColorName == ColorNames.None)
            {
                return false;
            }

            if (this.CustomColors.Count > 0)
            {
                if (this.CustomColors.Contains(newColorName) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a transparent blend color to the renderers and forgets the active effect, so the
        /// next request is treated as a fresh one.
        /// </summary>
        public void ResetBlendColor()
        {
            SetBlendColor(Color.clear);
            this._dataColor = null;
        }

        /// <summary>
        /// Restarts the timer of the current data's kind from zero; a Permanental effect has no
        /// timer and is left as it is.
        /// </summary>
        private void OverlapBlendColor()
        {
            if (this._dataColor == null || this._dataColor.Name == ColorNames.None)
            {
                return;
            }

            if (this._dataColor.Times == ColorTimes.Duration)
            {
                StopBlendDuration();
                StartBlendDuration();
                return;
            }

            if (this._dataColor.Times == ColorTimes.Repetitive)
            {
                StopBlendRepetitive();
                StartBlendRepetitive();
                return;
            }
        }

        private void StartBlendColorTimer()
        {
            if (this._dataColor == null || this._dataColor.Name == ColorNames.None)
            {
                return;
            }

            if (this._dataColor.Times == ColorTimes.Duration)
            {
                StartBlendDuration();
                return;
            }

            if (this._dataColor.Times == ColorTimes.Repetitive)
            {
                StartBlendRepetitive();
                return;
            }

            // A lasting effect is written once with no coroutine and stays until ResetBlendColor.
            if (this._dataColor.Times == ColorTimes.Permanental)
            {
                SetBlendColor(_dataColor.Color);
                return;
            }
        }

        public void StartBlendDuration()
        {
            if (_dataColor == null || this._dataColor.Name == ColorNames.None)
            {
                return;
            }

            // A negative duration sets the color with no timer, so it stays until a reset; zero or
            // more goes through ProcessDuration.
            if (this._dataColor.Duration < 0.0f)
            {
                SetBlendColor(this._dataColor.Color);
                return;
            }

            _coroutineDuration = StartXCoroutine(ProcessDuration(_dataColor.Duration, _dataColor.Color));
        }

        public void StartBlendRepetitive()
        {
            if (_dataColor == null || this._dataColor.Name == ColorNames.None)
            {
                return;
            }

            _coroutineRepeative = StartXCoroutine(ProcessRepeative(_dataColor.Duration, this._dataColor.Interval, this._dataColor.Color));
        }

        public void StopBlendDuration()
        {
            StopXCoroutine(ref _coroutineDuration);
        }

        public void StopBlendRepetitive()
        {
            StopXCoroutine(ref _coroutineRepeative);
        }

        protected void SetBlendColor(Color color)
        {
            SetRendererMaterialColor(color);
            SetRenderersMaterialColor(color);
        }

        /// <summary>
        /// Reading material gives this renderer its own material instance in Unity, so only this
        /// renderer is tinted; a shader without _BlendColor is skipped.
        /// </summary>
        protected void SetRendererMaterialColor(Color color)
        {
            if (Renderer != null && Renderer.material.HasProperty("_BlendColor"))
            {
                Renderer.material.SetColor("_BlendColor", color);
            }
        }

        protected void SetRenderersMaterialColor(Color color)
        {
            if (ChildrenRenderers != null)
            {
                for (int i = 0; i < ChildrenRenderers.Length; i++)
                {
                    if (ChildrenRenderers[i].material.HasProperty("_BlendColor"))
                    {
                        ChildrenRenderers[i].material.SetColor("_BlendColor", color);
                    }
                }
            }
        }

        protected System.Collections.IEnumerator ProcessDuration(float duration, Color color)
        {
            SetBlendColor(color);

            yield return new WaitForSeconds(duration);

            ResetBlendColor();
            _coroutineDuration = null;
            yield break;
        }

        /// <summary>
        /// Waits one interval before each toggle and starts with the clear color, so the tint first
        /// shows after two intervals. Example: interval 0.25 and duration 1 set clear at 0.25, the
        /// color at 0.5, clear at 0.75 and the color at 1.0. Elapsed 1.0 is then no longer below 1,
        /// so ResetBlendColor runs. A duration of zero or less never ends the loop; only
        /// StopBlendRepetitive stops it.
        /// </summary>
        protected System.Collections.IEnumerator ProcessRepeative(float duration, float interval, Color color)
        {
            var waitInterval = new WaitForSeconds(interval);
            float elapsedTime = 0.0f;
            bool isSet = false;

            bool isApplying = true;
            while (isApplying)
            {
                yield return waitInterval;

                if (isSet)
                {
                    SetBlendColor(color);
                }
                else
                {
                    SetBlendColor(Color.clear);
                }

                elapsedTime += interval;
                isSet = !isSet;

                if (duration > 0.0f)
                {
                    isApplying = (elapsedTime < duration);
                }
            }

            ResetBlendColor();
            _coroutineRepeative = null;
            yield break;
        }
    }
}
