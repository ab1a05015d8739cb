/*
 * Wraps one SpriteRenderer with helpers for sprite, color, alpha and sorting, plus three timed
 * effects: a shader blend color, blinking and DOTween fades. Each effect kind keeps a single
 * handle (_blendCoroutine, _blinkCoroutine, _fadeTweener), and starting an effect here first stops
 * the previous one of that kind. Blends are written to the material's _BlendColor property and set
 * back to Color.clear when they end. Methods that touch the renderer check it for null first.
 */
using System.Collections;
using DG.Tweening;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    /// <summary> 스프라이트 렌더러 (캐릭터, 오브젝트, NPC 렌더러의 기본) </summary>
    public class XSpriteRenderer : XBehaviour
    {
        public SpriteRenderer spriteRenderer;                           // 내부의 스프라이트 렌더러
        /// <summary>
        /// Applied only through ApplyCustomSortingLayer, which uses the enum member's name as the
        /// sorting layer name.
        /// </summary>
        public GameSortingLayers CustomSortingLayer;                    // 기본 대신 사용할 정렬 레이어 (None이면 사용 안함)
        public Color HitEffectColor = Color.white;                      // 피격 효과 색상

        protected const string BLEND_COLOR = "_BlendColor";             // 블랜드 색상 쉐이더 프로퍼티
        protected const float DEFAULT_HIT_EFFECT_DURATION = 0.1f;       // 피격 효과 기본 시간
        protected const float DEFAULT_BLINK_INTERVAL = 0.1f;            // 깜빡이기 기본 간격

        /// <summary>
        /// Captured from the renderer in OnInit and restored by ResetRendererColor; stays white if
        /// no renderer was found at init.
        /// </summary>
        private Color _defaultColor = Color.white;                      // 처음 렌더러 색상
        /// <summary>
        /// Cleared by DisableHitBlend and never set back to true in this class; it gates only
        /// StartBlendDamage, so StartHitEffect still blends.
        /// </summary>
        private bool _useHitBlend = true;                               // 피격 블랜드 사용 여부
        private Coroutine _blendCoroutine;
        private Coroutine _blinkCoroutine;
        private Tweener _fadeTweener;

        public override void AutoGetComponents()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (spriteRenderer != null)
            {
                _defaultColor = spriteRenderer.color;
            }
        }

        // Sprite ------------------

        public void SetSprite(Sprite sprite)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }

        public virtual void SetEnabled(bool enabled)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = enabled;
            }
        }

        // Color ------------------

        public void SetRendererColor(Color color)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.color = color;
            }
        }

        public void ResetRendererColor()
        {
            SetRendererColor(_defaultColor);
        }

        public void SetAlpha(float alpha)
        {
            if (spriteRenderer != null)
            {
                Color color = spriteRenderer.color;
                // Keeps the current rgb and replaces only alpha, so a color set earlier survives.
                spriteRenderer.color = new Color(color.r, color.g, color.b, alpha);
            }
        }

        // Sorting ------------------

        public virtual void SetSortingLayer(string customSortingLayerName)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingLayerName = customSortingLayerName;
            }
        }

        public void SetGameSortingLayer(GameSortingLayers sortingLayer)
        {
            // None means no override, so the current layer is left unchanged.
            if (sortingLayer == GameSortingLayers.None)
            {
                return;
            }

            SetSortingLayer(sortingLayer.ToString());
        }

        public void ApplyCustomSortingLayer()
        {
            SetGameSortingLayer(CustomSortingLayer);
        }

        public void SetSortingOrder(int sortingOrder)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = sortingOrder;
            }
        }

        // Blend ------------------

        /// <summary> 피격 효과 색상을 설정한다. </summary>
        public void SetHitEffectColor(Color color)
        {
            HitEffectColor = color;
        }

        /// <summary> 피격 효과 색상을 duration 동안 블랜드한다. </summary>
        public void StartHitEffect(float duration = DEFAULT_HIT_EFFECT_DURATION)
        {
            // Uses the stored HitEffectColor rather than color data, and ignores _useHitBlend.
            StartBlendColorWithDuration(HitEffectColor, duration);
        }

        /// <summary> 피해를 입었을 때의 블랜드 (DisableHitBlend 이후로는 하지 않음) </summary>
        public void StartBlendDamage()
        {
            if (_useHitBlend == false)
            {
                return;
            }

            StartBlendColorWithName(ColorNames.BlendDamage);
        }

        /// <summary> 공격 준비 동작의 블랜드 </summary>
        public void StartBlendAttackReady()
        {
            StartBlendColorWithName(ColorNames.BlendAttackReady);
        }

        /// <summary> 피해 블랜드를 끈다. (보스) </summary>
        public void DisableHitBlend()
        {
            _useHitBlend = false;

            // Stops any running blend and clears the color right away, so a damage blend already
            // in progress does not linger.
            StopXCoroutine(ref _blendCoroutine);
            SetBlendColor(Color.clear);
        }

        // 같은 오브젝트에 CharacterBlendRenderer가 있으면 그 우선 순위를 따르고, 없으면 컬러 데이터의 시간만큼 블랜드한다.
        private void StartBlendColorWithName(ColorNames colorName)
        {
            // When CharacterBlendRenderer handles the name, no coroutine starts here; without it,
            // a missing color data entry means no blend at all.
            CharacterBlendRenderer blendRenderer = GetComponent<CharacterBlendRenderer>();
            if (blendRenderer != null)
            {
                blendRenderer.SetBlendColor(colorName);
                return;
            }

            ColorData colorData = JsonDataManager.FindColorDataClone(colorName);
            if (colorData == null)
            {
                return;
            }

            StartBlendColorWithDuration(colorData.Color, colorData.Duration);
        }

        private void StartBlendColorWithDuration(Color color, float duration)
        {
            // Stopping first makes a new blend replace the old one's timing: a 0.1 s blend started
            // halfway through a 1 s blend clears the color after 0.1 s.
            StopXCoroutine(ref _blendCoroutine);
            _blendCoroutine = StartXCoroutine(ProcessBlendColor(color, duration));
        }

        private void SetBlendColor(Color color)
        {
            if (spriteRenderer != null)
            {
                // Reading .material gives this renderer its own material instance in Unity, so the
                // blend color affects only this sprite.
                spriteRenderer.material.SetColor(BLEND_COLOR, color);
            }
        }

        private IEnumerator ProcessBlendColor(Color color, float duration)
        {
            SetBlendColor(color);

            yield return new WaitForSeconds(duration);

            SetBlendColor(Color.clear);
            // Cleared at the end so the handle does not refer to a finished coroutine.
            _blendCoroutine = null;
        }

        // Blink ------------------

        /// <summary> duration 동안 interval 간격으로 렌더러를 껐다 켠다. </summary>
        public void Blink(float duration, float interval = DEFAULT_BLINK_INTERVAL)
        {
            // A zero interval would never advance elapsedTime and the loop would not end, so
            // non-positive values fall back to 0.1 s.
            if (interval <= 0.0f)
            {
                interval = DEFAULT_BLINK_INTERVAL;
            }

            StopXCoroutine(ref _blinkCoroutine);
            _blinkCoroutine = StartXCoroutine(ProcessBlink(duration, interval));
        }

        private IEnumerator ProcessBlink(float duration, float interval)
        {
            WaitForSeconds waitInterval = new WaitForSeconds(interval);
            float elapsedTime = 0.0f;
            // Starts true so the first toggle hides the sprite: duration 0.25 with interval 0.1
            // hides at 0, shows at 0.1, hides at 0.2, then exits at 0.3.
            bool isEnabled = true;

            while (elapsedTime < duration)
            {
                isEnabled = !isEnabled;
                SetEnabled(isEnabled);

                yield return waitInterval;
                elapsedTime += interval;
            }

            // Always ends visible, also when duration is zero or negative and the loop never runs.
            SetEnabled(true);
            _blinkCoroutine = null;
        }

        // Fade ------------------

        public virtual void FadeIn(float duration)
        {
            if (spriteRenderer != null)
            {
                // Killing the old tween first keeps two fades from driving the same alpha.
                KillFade();
                _fadeTweener = TweenEx.FadeIn(spriteRenderer, duration);
            }
        }

        public virtual void FadeOut(float duration)
        {
            if (spriteRenderer != null)
            {
                KillFade();
                _fadeTweener = TweenEx.FadeOut(spriteRenderer, duration);
            }
        }

        public void FadeOut(float duration, float delay)
        {
            if (spriteRenderer != null)
            {
                KillFade();
                _fadeTweener = TweenEx.FadeOut(spriteRenderer, duration, delay);
            }
        }

        private void KillFade()
        {
            if (_fadeTweener != null)
            {
                // DOTween's Kill with complete false stops the tween where it is instead of
                // jumping to its end value.
                TweenExtensions.Kill(_fadeTweener, false);
                _fadeTweener = null;
            }
        }
    }
}
