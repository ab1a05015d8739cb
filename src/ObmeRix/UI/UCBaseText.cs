/*
 * Wraps a label that may be either a legacy UI Text or a TextMeshProUGUI and routes text, color,
 * size, fade and blink calls to whichever is assigned, trying Text first in most methods. Content
 * comes from a string key looked up through JsonDataManager, while the font and font size follow
 * the language in the game settings. Enabling the label refreshes its text, font and size. Start
 * and the language-change global event run Refresh and then the size refresh again, each gated by
 * a BlockRefreshText flag. Fade and blink tweens are kept in fields so they can be stopped or kept
 * from overlapping, and each clears its own field on completion.
 */
using DG.Tweening;
using System;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCBaseText : XBehaviour
    {
        /// <summary>
        /// Key that RefreshText looks up. When it is null or empty, the current text is left as it
        /// is.
        /// </summary>
        public string StringKey;
        public Text Text;
        public TMPro.TextMeshProUGUI TextPro;
        public Shadow TextShadow;
        public Outline TextOutline;
        public FontTypes FontType;
        public FontSizeByLanguage[] FontSizes;
        /// <summary>
        /// When true, OnEnabled skips RefreshText and the language-change handler is never
        /// registered.
        /// </summary>
        public bool BlockRefreshText = false;
        /// <summary>
        /// When true, OnStart skips its call to OnChangedLanguage.
        /// </summary>
        public bool BlockRefreshTextOnStart = false;
        /// <summary>
        /// Makes SetText run PunchScale1Rewind, but only when the new content differs from the old.
        /// </summary>
        public bool UsePunchScaleOnChange = false;

        /// <summary>
        /// Set by RefreshLanguage and read by RefreshFont. RefreshFontSize reads the setting
        /// directly instead.
        /// </summary>
        private GameLanguages language;
        /// <summary>
        /// The four tweeners are kept so StopFadeOut can kill them and StartBlink can refuse to
        /// start a second blink. Each is set back to null by its own completion callback.
        /// </summary>
        private Tweener blinkTweener;
        private Tweener fadeTextTweener;
        private Tweener fadeShadowTweener;
        private Tweener fadeOutlineTweener;

        #region Base

        /// <summary>
        /// Turns off raycasting for whichever component exists. With Text, the outline and shadow
        /// are forced to black and ignore the graphic's alpha. With TextPro, FontType is reset to
        /// None. Refresh then runs at the end.
        /// </summary>
        public override void AutoSetting()
        {
            if (Text != null)
            {
                Text.raycastTarget = false;
                if (TextOutline != null)
                {
                    TextOutline.useGraphicAlpha = false;
                    TextOutline.effectColor = Color.black;
                }
                if (TextShadow != null)
                {
                    TextShadow.useGraphicAlpha = false;
                    TextShadow.effectColor = Color.black;
                }
            }
            else if (TextPro != null)
            {
                TextPro.raycastTarget = false;
                FontType = FontTypes.None;
            }
            Refresh();
        }

        /// <summary>
        /// Both lookups always run, so both fields can end up set. The other methods then use Text
        /// and ignore TextPro.
        /// </summary>
        public override void AutoGetComponents()
        {
            Text = GetComponent<Text>();
            TextPro = GetComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary>
        /// The font and size are refreshed even when BlockRefreshText skips the text.
        /// </summary>
        protected override void OnEnabled()
        {
            base.OnEnabled();
            if (!BlockRefreshText)
            {
                RefreshText();
            }
            RefreshFont();
            RefreshFontSize();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!BlockRefreshTextOnStart)
            {
                OnChangedLanguage();
            }
        }

        #endregion Base

        #region Event

        /// <summary>
        /// Uses the same flag check as UnregisterGlobalEvent. BlockRefreshText must keep its value
        /// between the two calls, or the register and unregister calls will not match.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (!BlockRefreshText)
            {
                GlobalEvent.Register(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnChangedLanguage);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (!BlockRefreshText)
            {
                GlobalEvent.Unregister(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnChangedLanguage);
            }
        }

        private void OnChangedLanguage()
        {
            Refresh();
            RefreshFontSize();
        }

        #endregion Event

        #region Abstracts

        /// <summary>
        /// Returns true when neither component is assigned.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            if (Text != null)
            {
                return string.IsNullOrEmpty(Text.text);
            }
            if (TextPro != null)
            {
                return string.IsNullOrEmpty(TextPro.text);
            }
            return true;
        }

        /// <summary>
        /// Returns null when neither component is assigned.
        /// </summary>
        public string GetContent()
        {
            if (Text != null)
            {
                return Text.text;
            }
            if (TextPro != null)
            {
                return TextPro.text;
            }
            return null;
        }

        public void InitializePosition()
        {
            if (Text != null)
            {
                Text.transform.localPosition = Vector3.zero;
            }
            else if (TextPro != null)
            {
                TextPro.transform.localPosition = Vector3.zero;
            }
        }

        #endregion Abstracts

        #region Obsolete

        /// <summary>
        /// Replaces only the alpha and keeps the RGB. TextPro has no shadow or outline handling, so
        /// only its face color changes.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            if (Text != null)
            {
                Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, alpha);
                if (TextShadow != null)
                {
                    TextShadow.effectColor = new Color(TextShadow.effectColor.r, TextShadow.effectColor.g, TextShadow.effectColor.b, alpha);
                }
                if (TextOutline != null)
                {
                    TextOutline.effectColor = new Color(TextOutline.effectColor.r, TextOutline.effectColor.g, TextOutline.effectColor.b, alpha);
                }
            }
            else if (TextPro != null)
            {
                TextPro.color = new Color(TextPro.color.r, TextPro.color.g, TextPro.color.b, alpha);
            }
        }

        public void SetColor(Color color)
        {
            if (Text != null)
            {
                Text.color = color;
            }
            else if (TextPro != null)
            {
                TextPro.color = color;
            }
        }

        #endregion Obsolete

        #region Text Pro

        /// <summary>
        /// Falls back to this object's own rectTransform when neither text component is set.
        /// </summary>
        public Vector2 TextSizeDelta
        {
            get
            {
                if (Text != null)
                {
                    return Text.rectTransform.sizeDelta;
                }
                if (TextPro != null)
                {
                    return TextPro.rectTransform.sizeDelta;
                }
                return rectTransform.sizeDelta;
            }
        }

        /// <summary>
        /// Returns 1.0 when no text component is assigned.
        /// </summary>
        public float FontSize
        {
            get
            {
                if (Text != null)
                {
                    return Text.fontSize;
                }
                if (TextPro != null)
                {
                    return TextPro.fontSize;
                }
                return 1.0f;
            }
        }

        public void SetFontSize(int size)
        {
            if (Text != null)
            {
                Text.fontSize = size;
            }
            else if (TextPro != null)
            {
                TextPro.fontSize = size;
            }
        }

        /// <summary>
        /// The old and new content are compared before assigning, so setting "5" over "5" leaves
        /// changed false and no punch plays.
        /// </summary>
        public virtual void SetText(string content)
        {
            bool changed = false;
            if (Text != null)
            {
                changed = Text.text != content;
                Text.text = content;
            }
            else if (TextPro != null)
            {
                changed = TextPro.text != content;
                TextPro.text = content;
            }
            if (UsePunchScaleOnChange && changed)
            {
                PunchScale1Rewind();
            }
        }

        /// <summary>
        /// The content is captured in the closure and applied through SetText one frame later, so
        /// it can still trigger the punch.
        /// </summary>
        public void SetTextNextFrame(string content)
        {
            CoroutineNextFrame(() =>
            {
                SetText(content);
            });
        }

        /// <summary>
        /// Delays SetText by one fixed timestep, Time.fixedDeltaTime, instead of a frame.
        /// </summary>
        public void SetTextNextFixedDelta(string content)
        {
            CoroutineNextTimer(Time.fixedDeltaTime, () =>
            {
                SetText(content);
            });
        }

        /// <summary>
        /// Clears the text directly rather than through SetText, so the punch scale never fires.
        /// </summary>
        public virtual void ResetText()
        {
            if (Text != null)
            {
                Text.text = null;
            }
            else if (TextPro != null)
            {
                TextPro.text = null;
            }
        }

        /// <summary>
        /// Also bypasses SetText, so text loaded from a key never triggers the punch.
        /// </summary>
        public void SetTextByStringKey(string key)
        {
            if (Text != null)
            {
                Text.text = JsonDataManager.FindStringClone(key);
            }
            else if (TextPro != null)
            {
                TextPro.text = JsonDataManager.FindStringClone(key);
            }
        }

        public virtual void RefreshText()
        {
            if (!string.IsNullOrEmpty(StringKey))
            {
                SetTextByStringKey(StringKey);
            }
        }

        #endregion Text Pro

        #region Fade

        /// <summary>
        /// A zero duration returns at once and leaves the alpha unchanged. With Text, the outline
        /// and shadow fade in parallel over the same duration.
        /// </summary>
        public void FadeOut(float duration)
        {
            if (ValueTypeEx.IsZero(duration))
            {
                return;
            }
            if (Text != null)
            {
                fadeTextTweener = TweenEx.FadeOut(Text, duration, Ease.Linear).OnComplete(() =>
                {
                    fadeTextTweener = null;
                });
                if (TextOutline != null)
                {
                    fadeOutlineTweener = TweenEx.FadeOut(TextOutline, duration, Ease.Linear).OnComplete(() =>
                    {
                        fadeOutlineTweener = null;
                    });
                }
                if (TextShadow != null)
                {
                    fadeShadowTweener = TweenEx.FadeOut(TextShadow, duration, Ease.Linear).OnComplete(() =>
                    {
                        fadeShadowTweener = null;
                    });
                }
            }
            else if (TextPro != null)
            {
                fadeShadowTweener = TweenEx.FadeOut(TextPro, duration, Ease.Linear).OnComplete(() =>
                {
                    fadeShadowTweener = null;
                });
            }
        }

        /// <summary>
        /// Same as the other FadeOut, but each tween waits delayTime before it starts.
        /// </summary>
        public void FadeOut(float delayTime, float duration)
        {
            if (ValueTypeEx.IsZero(duration))
            {
                return;
            }
            if (Text != null)
            {
                fadeTextTweener = TweenEx.FadeOut(Text, duration, delayTime, Ease.Linear).OnComplete(() =>
                {
                    fadeTextTweener = null;
                });
                if (TextOutline != null)
                {
                    fadeOutlineTweener = TweenEx.FadeOut(TextOutline, duration, delayTime, Ease.Linear).OnComplete(() =>
                    {
                        fadeOutlineTweener = null;
                    });
                }
                if (TextShadow != null)
                {
                    fadeShadowTweener = TweenEx.FadeOut(TextShadow, duration, delayTime, Ease.Linear).OnComplete(() =>
                    {
                        fadeShadowTweener = null;
                    });
                }
            }
            else if (TextPro != null)
            {
                fadeTextTweener = TweenEx.FadeOut(TextPro, duration, delayTime, Ease.Linear).OnComplete(() =>
                {
                    fadeTextTweener = null;
                });
            }
        }

        /// <summary>
        /// Kill(true) completes each tween before killing it, so the text jumps to its final faded
        /// state instead of freezing partway.
        /// </summary>
        public void StopFadeOut()
        {
            if (fadeTextTweener != null)
            {
                fadeTextTweener.Kill(true);
            }

            if (fadeOutlineTweener != null)
            {
                fadeOutlineTweener.Kill(true);
            }

            if (fadeShadowTweener != null)
            {
                fadeShadowTweener.Kill(true);
            }
        }

        /// <summary>
        /// Returns while a blink is still running. When it ends, the completion callback restores
        /// full alpha so the text never stays half-faded.
        /// </summary>
        public void StartBlink(float duration, int loopCount)
        {
            if (blinkTweener != null)
            {
                return;
            }
            if (Text != null)
            {
                blinkTweener = TweenEx.FadeInOutWithLoop(Text, duration, loopCount).OnComplete(() =>
                {
                    blinkTweener = null;
                    Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 1.0f);
                });
            }
            if (TextPro != null)
            {
                blinkTweener = TweenEx.FadeInOutWithLoop(TextPro, duration, loopCount).OnComplete(() =>
                {
                    blinkTweener = null;
                    TextPro.color = new Color(TextPro.color.r, TextPro.color.g, TextPro.color.b, 1.0f);
                });
            }
        }

        #endregion Fade

        #region Utility

        /// <summary>
        /// Order matters here: the text is set first, then the font for the current language, then
        /// the size.
        /// </summary>
        public void Refresh()
        {
            RefreshText();
            RefreshFont();
            RefreshFontSize();
        }

        /// <summary>
        /// RefreshLanguage runs first so the cached language is current. The method stops if there
        /// is no font asset for that language or the entry's Type is 0, and only the legacy Text
        /// receives the font.
        /// </summary>
        public void RefreshFont()
        {
            RefreshLanguage();

            FontAsset fontAsset = AssetManager.GetFontAsset(language);
            if (fontAsset == null)
            {
                return;
            }
            FontAssetData fontAssetData = fontAsset.GetFontAssetData(FontType);
            if (fontAssetData.Type == 0)
            {
                return;
            }
            if (fontAssetData.Font != null && Text != null)
            {
                Text.font = fontAssetData.Font;
            }
        }

        /// <summary>
        /// Falls back to English when GameApp.data is not available yet.
        /// </summary>
        private void RefreshLanguage()
        {
            if (GameApp.data != null)
            {
                language = GameApp.data.setting.GetLanguage();
            }
            else
            {
                language = GameLanguages.English;
            }
        }

        /// <summary>
        /// Does nothing when GameApp.data is null, and does not fall back to English. The loop does
        /// not break, so if several entries match the language, the last one wins.
        /// </summary>
        public void RefreshFontSize()
        {
            if (FontSizes != null && GameApp.data != null)
            {
                GameLanguages language = GameApp.data.setting.GetLanguage();
                for (int i = 0; i < FontSizes.Length; i++)
                {
                    if (FontSizes[i].Language == language)
                    {
                        SetFontSize(FontSizes[i].FontSize);
                    }
                }
            }
        }

        /// <summary>
        /// Selected uses the opaque hex color FECC02. A state not listed leaves the color
        /// unchanged.
        /// </summary>
        public void RefreshSelectColor(TextStates state)
        {
            switch (state)
            {
                case TextStates.Enabled:
                    SetColor(Color.white);
                    break;

                case TextStates.Selected:
                    SetColor(ColorEx.HexToColor("FECC02", 1f));
                    break;

                case TextStates.Disabled:
                case TextStates.Locked:
                    SetColor(Color.gray);
                    break;
            }
        }

        #endregion Utility
    }
}
