/*
 * Grade-driven UI pieces that share the IGradeItem contract of Setup by grade, Select and
 * Deselect, so a parent can drive every grade visual through one array. Each image variant hides
 * itself for GradeNames.None. Otherwise it loads a sprite whose resource name puts the lowercase
 * grade name into a fixed format, or it tints the image by the grade's color. The inline and
 * outline variants also show on Select and hide on Deselect, while the others ignore selection.
 * UIGradeText writes the grade's display name, or the previous and new names joined by an arrow.
 * UCBaseImage wraps a Unity Image with helpers that do nothing when no Image is set, copies its
 * material on init, and wraps DOTween fades, including a tracked blink tween.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    /// <summary>
    /// Abstract base for grade visuals; the risk gear panel collects every subclass in its children
    /// and calls Setup on each.
    /// </summary>
    public abstract class IGradeItem : XBehaviour
    {
        public abstract void Setup(GradeNames gradeName);

        public abstract void Select();

        public abstract void Deselect();

        /// <summary>
        /// Converts the int with BitConvert.IntToEnum32 and forwards to the enum overload, so
        /// subclasses implement only the enum version.
        /// </summary>
        public void Setup(int grade)
        {
            var gradeName = BitConvert.IntToEnum32<GradeNames>(grade);
            Setup(gradeName);
        }
    }

    [RequireComponent(typeof(UCBaseImage))]
    public class UIGradeBackground : IGradeItem
    {
        public UCBaseImage Image;

        /// <summary>
        /// Filled with the grade name lowered by ToLowerString to build the sprite resource name.
        /// </summary>
        private const string kGradeTextureNameFormat = "grade_background_{0}";

        public override void AutoGetComponents()
        {
            Image = GetComponent<UCBaseImage>();
        }

        public override void Setup(GradeNames gradeName)
        {
            // GradeNames.None hides the image and skips loading any sprite.
            if (gradeName == GradeNames.None)
            {
                SetEnabled(false);
                return;
            }

            SetEnabled(true);

            Sprite sprite = LoadSprite(gradeName);
            // If no sprite is found, the image stays enabled with whatever sprite it had before.
            if (sprite != null)
            {
                SetSprite(sprite);
            }
        }

        /// <summary>
        /// The background does not change when the item is selected.
        /// </summary>
        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        private Sprite LoadSprite(GradeNames gradeName)
        {
            return ResourcesManager.LoadSprite(string.Format(kGradeTextureNameFormat, gradeName.ToLowerString()));
        }

        public void SetEnabled(bool enabled)
        {
            if (Image != null)
            {
                Image.SetEnabled(enabled);
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (Image != null)
            {
                Image.SetSprite(sprite);
            }
        }
    }

    public class UIGradeFrame : IGradeItem
    {
        /// <summary>
        /// Every UCBaseImage under this object, itself included; all of them get the same sprite
        /// and enabled state.
        /// </summary>
        public UCBaseImage[] Images;

        private const string kGradeFrameTextureNameFormat = "grade_icon_frame_{0}";

        public override void AutoGetComponents()
        {
            Images = GetComponentsInChildren<UCBaseImage>();
        }

        public override void Setup(GradeNames gradeName)
        {
            if (gradeName == GradeNames.None)
            {
                SetEnabled(false);
                return;
            }

            SetEnabled(true);

            // Lowercases with ToString().ToLower(), so GradeNames.Risk loads
            // "grade_icon_frame_risk".
            Sprite sprite = ResourcesManager.LoadSprite(string.Format(kGradeFrameTextureNameFormat, gradeName.ToString().ToLower()));
            if (sprite != null)
            {
                SetSprite(sprite);
            }
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        public void SetEnabled(bool enabled)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetEnabled(enabled);
                }
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetSprite(sprite);
                }
            }
        }
    }

    [RequireComponent(typeof(UCBaseImage))]
    public class UIGradeImage : IGradeItem
    {
        public UCBaseImage Image;
        /// <summary>
        /// Alpha passed to ToColor, so the grade's tint keeps the opacity set here.
        /// </summary>
        public float Alpha = 1f;

        public override void AutoGetComponents()
        {
            Image = GetComponent<UCBaseImage>();
        }

        public override void Setup(GradeNames gradeName)
        {
            if (gradeName == GradeNames.None)
            {
                SetEnabled(false);
                return;
            }

            SetEnabled(true);

            // A GradeNames.None grade never reaches here, because the check above hides the image
            // and returns first.
            SetColor(gradeName);
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        public void SetEnabled(bool enabled)
        {
            if (Image != null)
            {
                Image.SetEnabled(enabled);
            }
        }

        public void SetColor(GradeNames gradeName)
        {
            if (Image != null)
            {
                var gradeColor = gradeName.ToColor(Alpha);
                Image.SetColor(gradeColor);
            }
        }
    }

    public class UIGradeInline : IGradeItem
    {
        /// <summary>
        /// Filled from every UCBaseImage in the children; all of them share one sprite and one
        /// enabled state.
        /// </summary>
        public UCBaseImage[] Images;

        private const string kGradeInlineTextureNameFormat = "grade_inline_{0}";

        public override void AutoGetComponents()
        {
            Images = GetComponentsInChildren<UCBaseImage>();
        }

        public override void Setup(GradeNames gradeName)
        {
            if (gradeName == GradeNames.None)
            {
                SetEnabled(false);
                return;
            }

            // Setup turns the images on, so the inline stays visible until Deselect is called.
            SetEnabled(true);

            Sprite sprite = LoadSprite(gradeName);
            if (sprite != null)
            {
                SetSprite(sprite);
            }
        }

        public override void Select()
        {
            // The inline is only shown while selected: Select turns every image on and Deselect
            // turns them off.
            SetEnabled(true);
        }

        public override void Deselect()
        {
            SetEnabled(false);
        }

        private Sprite LoadSprite(GradeNames gradeName)
        {
            // Resource name is the format above with the grade name lowered by ToLowerString.
            return ResourcesManager.LoadSprite(string.Format(kGradeInlineTextureNameFormat, gradeName.ToLowerString()));
        }

        public void SetEnabled(bool enabled)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetEnabled(enabled);
                }
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetSprite(sprite);
                }
            }
        }
    }

    public class UIGradeOutline : IGradeItem
    {
        public UCBaseImage[] Images;

        private const string kGradeOutlineTextureNameFormat = "grade_outline_{0}";

        public override void Setup(GradeNames gradeName)
        {
            if (gradeName == GradeNames.None)
            {
                SetEnabled(false);
                return;
            }

            SetEnabled(true);

            // Lowercases with ToString().ToLower(), so GradeNames.Risk loads "grade_outline_risk".
            Sprite sprite = ResourcesManager.LoadSprite(string.Format(kGradeOutlineTextureNameFormat, gradeName.ToString().ToLower()));
            if (sprite != null)
            {
                SetSprite(sprite);
            }
        }

        public override void Select()
        {
            // Like the inline, the outline marks selection by showing or hiding all its images.
            SetEnabled(true);
        }

        public override void Deselect()
        {
            SetEnabled(false);
        }

        public void SetEnabled(bool enabled)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetEnabled(enabled);
                }
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].SetSprite(sprite);
                }
            }
        }
    }

    [RequireComponent(typeof(UCBaseText))]
    public class UIGradeText : IGradeItem
    {
        public UCBaseText Text;

        public override void Setup(GradeNames gradeName)
        {
            // No special case for GradeNames.None here; the text is whatever StringGetter returns
            // for that grade.
            string content = StringGetter.GetGradeName(gradeName);
            SetText(content);
        }

        public void Setup(GradeNames prevGradeName, GradeNames gradeName)
        {
            // With no previous grade only the new grade's name is shown, with no arrow.
            if (prevGradeName == GradeNames.None)
            {
                string cont = StringGetter.GetGradeName(gradeName);
                SetText(cont);
                return;
            }

            // The previous and new display names are joined by an arrow to show a grade change.
            string content = $"{StringGetter.GetGradeName(prevGradeName)}→{StringGetter.GetGradeName(gradeName)}";
            SetText(content);
        }

        public override void Select()
        {
        }

        public override void Deselect()
        {
        }

        private void SetText(string content)
        {
            if (Text != null)
            {
                Text.SetText(content);
            }
        }
    }

    [RequireComponent(typeof(Image))]
    public class UCBaseImage : XBehaviour
    {
        public Image Image;

        public override void AutoGetComponents()
        {
            Image = GetComponent<Image>();
        }

        /// <summary>
        /// The material is copied so that SetMaterialColor changes only this image and not the
        /// shared material asset.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (Image != null)
            {
                Material material = Instantiate(Image.material);
                Image.material = material;
            }
        }

        public void SetSprite(Sprite sprite)
        {
            // A null sprite is ignored and the current sprite stays, which also covers a failed
            // load in LoadAndSetSprite.
            if (Image != null && sprite != null)
            {
                Image.sprite = sprite;
            }
        }

        public void SetGearIcon(GearNames gearName)
        {
            if (Image != null)
            {
                SpriteEx.SetGearIcon(Image, gearName);
            }
        }

        public void SetCurrencyIcon(CurrencyNames currencyName)
        {
            if (Image != null)
            {
                SpriteEx.SetCurrencyIcon(Image, currencyName);
            }
        }

        public void SetPixelCurrencyIcon(CurrencyNames currencyName)
        {
            if (Image != null)
            {
                SpriteEx.SetPixelCurrencyIcon(Image, currencyName);
            }
        }

        public void SetGradeBackground(GradeNames grade)
        {
            if (Image != null)
            {
                SpriteEx.SetGradeBackground(Image, grade);
            }
        }

        public void SetGradeInline(GradeNames grade)
        {
            if (Image != null)
            {
                SpriteEx.SetGradeInline(Image, grade);
            }
        }

        public void SetGradeOutline(GradeNames grade)
        {
            if (Image != null)
            {
                SpriteEx.SetGradeOutline(Image, grade);
            }
        }

        public void LoadAndSetSprite(string format, string value)
        {
            Sprite sprite = ResourcesManager.LoadSprite(string.Format(format, value));
            SetSprite(sprite);
        }

        public void LoadAndSetSprite(string format, string[] values)
        {
            // The path is built from the format and all the values; when it comes back empty no
            // load is tried.
            string path = StringEx.GetString(format, values, values.Length);
            if (!string.IsNullOrEmpty(path))
            {
                Sprite sprite = ResourcesManager.LoadSprite(path);
                SetSprite(sprite);
            }
        }

        public void SetNativeSize()
        {
            if (Image != null)
            {
                Image.SetNativeSize();
            }
        }

        public void SetEnabled(bool enabled)
        {
            if (Image != null)
            {
                Image.enabled = enabled;
            }
        }

        public void SwitchEnabled()
        {
            if (Image != null)
            {
                Image.enabled = !Image.enabled;
            }
        }

        public void SetColor(Color color)
        {
            if (Image != null)
            {
                Image.color = color;
            }
        }

        public void SetAlpha(float alpha)
        {
            if (Image != null)
            {
                Color color = Image.color;
                // Keeps the current RGB and replaces only the alpha.
                Image.color = new Color(color.r, color.g, color.b, alpha);
            }
        }

        public void SetSize(Vector2 size)
        {
            if (Image != null)
            {
                Image.rectTransform.sizeDelta = size;
            }
        }

        public void SetWidth(float width)
        {
            if (Image != null)
            {
                Image.rectTransform.sizeDelta = new Vector2(width, Image.rectTransform.sizeDelta.y);
            }
        }

        public void SetHeight(float height)
        {
            if (Image != null)
            {
                Image.rectTransform.sizeDelta = new Vector2(Image.rectTransform.sizeDelta.x, height);
            }
        }

        public void SetFillAmount(float fillAmount)
        {
            if (Image != null)
            {
                // Clamped into 0 to 1, so 1.5 fills fully and -0.2 fills nothing.
                Image.fillAmount = Mathf.Clamp01(fillAmount);
            }
        }

        public void SetGradeIconFrame(GradeNames grade)
        {
            if (Image != null)
            {
                SpriteEx.SetGradeIconFrame(Image, grade);
            }
        }

        public void SetMaterialColor(string colorName, Color color)
        {
            if (Image != null)
            {
                // The property is set only if the copied material has it, so a shader that lacks
                // the named color is left alone.
                if (Image.material.HasProperty(colorName))
                {
                    Image.material.SetColor(colorName, color);
                }
            }
        }

        public Tweener FadeIn(float duration)
        {
            if (Image != null)
            {
                return TweenEx.FadeIn(Image, duration, Ease.Linear);
            }

            // Tweener is a class, so this returns null when there is no Image, and callers must
            // check before chaining.
            return default;
        }

        public Tweener FadeIn(float duration, float delay)
        {
            if (Image != null)
            {
                return TweenEx.FadeIn(Image, duration, delay, Ease.Linear);
            }

            return default;
        }

        public Tweener FadeOut(float duration)
        {
            if (Image != null)
            {
                return TweenEx.FadeOut(Image, duration, Ease.Linear);
            }

            return default;
        }

        public Tweener FadeOut(float duration, float delay)
        {
            if (Image != null)
            {
                return TweenEx.FadeOut(Image, duration, delay, Ease.Linear);
            }

            return default;
        }

        public Tweener FadeInOutWithLoop(float duration)
        {
            if (Image != null)
            {
                // Uses a fixed loop count of 2.
                return TweenEx.FadeInOutWithLoop(Image, duration, 2);
            }

            return default;
        }

        public Tweener FadeInOutWithLoop(float duration, int loopCount)
        {
            if (Image != null)
            {
                return TweenEx.FadeInOutWithLoop(Image, duration, loopCount);
            }

            return default;
        }

        public Tweener[] FadeInOutWithPingPong(float duration)
        {
            if (Image != null)
            {
                return TweenEx.FadeInOutWithPingPong(Image, duration);
            }

            // Returns null rather than an empty array when no Image is set.
            return null;
        }

        public Tweener[] FadeInOutWithPingPong(float duration, float delay)
        {
            if (Image != null)
            {
                return TweenEx.FadeInOutWithPingPong(Image, duration, delay);
            }

            return null;
        }

        /// <summary>
        /// Holds the running blink tween; while it is non-null, StartBlink does nothing.
        /// </summary>
        private Tweener m_blinkTweener = null;
        public void StartBlink(float duration, int loopCount)
        {
            StartBlink(duration, loopCount, 1f);
        }

        public void StartBlink(float duration, int loopCount, float completedAlpha)
        {
            // A blink that is already running is not restarted or changed, even if the new
            // arguments differ.
            if (Image != null && m_blinkTweener == null)
            {
                m_blinkTweener = TweenEx.FadeInOutWithLoop(Image, duration, loopCount);
                m_blinkTweener.onComplete = () =>
                {
                    // At the end the alpha is set to completedAlpha (1 in the two-argument
                    // overload, so fully opaque), and the field is cleared so a new blink can
                    // start.
                    Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, completedAlpha);
                    m_blinkTweener = null;
                };
            }
        }

        public void StopBlink()
        {
            if (m_blinkTweener != null)
            {
                // Kill(true) moves the tween to its end state before killing it, and the field is
                // cleared so StartBlink can run again.
                m_blinkTweener.Kill(true);
                m_blinkTweener = null;
            }
        }
    }
}
