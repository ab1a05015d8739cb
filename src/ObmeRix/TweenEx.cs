/*
 * Extension helpers that build DOTween tweens for UI and sprite components: alpha fades on
 * CanvasGroup, Graphic, Shadow and SpriteRenderer, and punch effects on Transform and
 * RectTransform. Fades are built with DOTween.To around a setter closure and tagged with the
 * component's instance ID, the same value GetTweenID returns, so every fade on one component
 * shares an id. Punch presets live in the static XPunch fields; the punch methods multiply
 * Direction by Force into the punch vector and install an onComplete that puts scale or position
 * back to a rest value. Each method returns the tween so callers can chain further settings.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix
{
    public static class TweenEx
    {
        /// <summary>
        /// Position preset for plain Transforms: a 0.1 push along x, shaken with 10 vibrations over
        /// 0.15 s; only the Transform overload of PunchPosition1Rewind uses it.
        /// </summary>
        static XPunch PunchPositionInfo1 = new XPunch { Direction = Vector2.right, Force = 0.1f, Duration = 0.15f, Vibrato = 10 };

        /// <summary>
        /// Same shape with a force of 10, used by the RectTransform overload of
        /// PunchPosition1Rewind on local positions.
        /// </summary>
        static XPunch UIPunchPositionInfo1 = new XPunch { Direction = Vector2.right, Force = 10f, Duration = 0.15f, Vibrato = 10 };

        /// <summary>
        /// Shortest scale preset, used by PunchScaleShort1Rewind: (1,1) times 0.1 gives a punch of
        /// 0.1 on x and y, and the Vector2 to Vector3 conversion leaves z at 0, so depth scale is
        /// not touched.
        /// </summary>
        static XPunch UIPunchScaleShortInfo1 = new XPunch { Direction = Vector2.one, Force = 0.1f, Duration = 0.15f, Vibrato = 3 };

        /// <summary>
        /// Scale preset for PunchScale1Rewind, a 0.25 bump on x and y over 0.3 s with 3 vibrations.
        /// </summary>
        static XPunch UIPunchScaleInfo1 = new XPunch
        {
            Direction = Vector2.one,
            Force = 0.25f,
            Duration = 0.3f,
            Vibrato = 3,
        };

        /// <summary>
        /// Twice the force of UIPunchScaleInfo1 with the same timing, used by PunchScale2Rewind.
        /// </summary>
        static XPunch UIPunchScaleInfo2 = new XPunch
        {
            Direction = Vector2.one,
            Force = 0.5f,
            Duration = 0.3f,
            Vibrato = 3,
        };

        /// <summary>
        /// Gentlest preset, selected by Types.UIPunchScaleOnSelect: a 0.05 bump with a single
        /// vibration.
        /// </summary>
        static XPunch UIPunchScaleOnSelect = new XPunch
        {
            Direction = Vector2.one,
            Force = 0.05f,
            Duration = 0.3f,
            Vibrato = 1,
        };

        /// <summary>
        /// Preset selected by Types.UIPunchScaleOnSuccess, a 0.1 bump over 0.2 s.
        /// </summary>
        static XPunch UIPunchScaleOnSuccess = new XPunch
        {
            Direction = Vector2.one,
            Force = 0.1f,
            Duration = 0.2f,
            Vibrato = 3,
        };

        /// <summary>
        /// Preset for Types.UIPunchPositionOnFailure: direction (1,1) times 10 pushes x and y
        /// together by up to 10 units, so the shake runs diagonally, 10 vibrations in 0.2 s.
        /// </summary>
        static XPunch UIPunchPositionOnFailure = new XPunch
        {
            Direction = Vector2.one,
            Force = 10.0f,
            Duration = 0.2f,
            Vibrato = 10,
        };

        /// <summary>
        /// Selects one of the three presets of the same name inside PunchRewindWithType.
        /// </summary>
        public enum Types
        {
            UIPunchScaleOnSelect,
            UIPunchScaleOnSuccess,
            UIPunchPositionOnFailure,
        }

        /// <summary>
        /// The fade methods pass this same instance ID to SetId, so the number returned here
        /// addresses the tweens on that component.
        /// </summary>
        public static int GetTweenID(this Behaviour target)
        {
            return target.GetInstanceID();
        }

        /// <summary>
        /// Forwards to DOTween's DOKill shortcut for this component; the three overloads differ
        /// only in component type.
        /// </summary>
        public static void DoKill(this CanvasGroup target)
        {
            target.DOKill();
        }

        public static void DoKill(this RectTransform target)
        {
            target.DOKill();
        }

        public static void DoKill(this Image target)
        {
            target.DOKill();
        }

        public static Tweener FadeIn(this CanvasGroup target, float duration = 0.5f, Ease easing = Ease.InQuad)
        {
            // Alpha is forced to 0 before the tween is built, so the start value read below is
            // always 0 and the fade runs 0 to 1 whatever the prior alpha was.
            target.alpha = 0;
            return DOTween.To(a =>
            {
                target.alpha = a;
            }, target.alpha, 1, duration)
                .SetId(target.GetInstanceID())
                .SetEase(easing);
        }

        public static Tweener FadeIn(this CanvasGroup target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            // The drop to alpha 0 happens at call time, not when the delay ends, because the base
            // overload sets it before SetDelay is applied.
            return FadeIn(target, duration, easing).SetDelay(delay);
        }

        public static Tweener FadeIn(this Graphic target, float duration = 0.5f, Ease easing = Ease.InQuad)
        {
            // The original RGB is kept in backupColor and the colour is rebuilt from it on every
            // step, so only alpha animates; an RGB change made to the Graphic while the tween runs
            // is overwritten on the next step.
            Color backupColor = target.color;
            target.color = new Color(backupColor.r, backupColor.g, backupColor.b, 0);
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 1, duration)
                .SetId(target.GetInstanceID())
                .SetEase(easing);
        }

        public static Tweener FadeIn(this Graphic target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            return FadeIn(target, duration, easing).SetDelay(delay);
        }

        /// <summary>
        /// Same scheme as the Graphic overload, but with no default duration.
        /// </summary>
        public static Tweener FadeIn(this SpriteRenderer target, float duration, Ease easing = Ease.InQuad)
        {
            Color backupColor = target.color;
            target.color = new Color(backupColor.r, backupColor.g, backupColor.b, 0);
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 1, duration)
                .SetId(target.GetInstanceID())
                .SetEase(easing);
        }

        public static Tweener FadeOut(this CanvasGroup target, float duration, Ease easing = Ease.InQuad)
        {
            // Starts from the current alpha rather than resetting it, so a group at 0.4 fades 0.4
            // to 0 over the full duration.
            return DOTween.To(a =>
            {
                target.alpha = a;
            }, target.alpha, 0, duration)
                .SetId(target.GetTweenID())
                .SetEase(easing);
        }

        public static Tweener FadeOut(this CanvasGroup target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            // Built directly rather than chained on the other overload; the start alpha is read at
            // call time and stays fixed even if alpha changes during the delay.
            return DOTween.To(a =>
            {
                target.alpha = a;
            }, target.alpha, 0, duration)
                .SetId(target.GetTweenID())
                .SetDelay(delay)
                .SetEase(easing);
        }

        public static Tweener FadeOut(this Graphic target, float duration = 0.5f, Ease easing = Ease.InQuad)
        {
            // Fades from the Graphic's present alpha to 0, keeping the RGB it had at the moment of
            // the call.
            Color backupColor = target.color;
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 0, duration)
                .SetId(target.GetTweenID())
                .SetEase(easing);
        }

        public static Tweener FadeOut(this Graphic target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            Color backupColor = target.color;
            // Unlike the undelayed overload, alpha is set to 1 at call time, so the fade always
            // runs 1 to 0 once the delay ends.
            target.color = new Color(backupColor.r, backupColor.g, backupColor.b, 1);
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 0, duration)
                .SetId(target.GetInstanceID())
                .SetDelay(delay)
                .SetEase(easing);
        }

        public static Tweener FadeOut(this Shadow target, float duration = 0.5f, Ease easing = Ease.InQuad)
        {
            // Animates the Shadow's effectColor rather than a graphic colour, from its current
            // alpha to 0.
            Color backupColor = target.effectColor;
            return DOTween.To(a =>
            {
                target.effectColor = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.effectColor.a, 0, duration)
                .SetId(target.GetTweenID())
                .SetEase(easing);
        }

        public static Tweener FadeOut(this Shadow target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            Color backupColor = target.effectColor;
            return DOTween.To(a =>
            {
                target.effectColor = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.effectColor.a, 0, duration)
                .SetId(target.GetTweenID())
                .SetDelay(delay)
                .SetEase(easing);
        }

        public static Tweener FadeOut(this SpriteRenderer target, float duration, Ease easing = Ease.InQuad)
        {
            Color backupColor = target.color;
            // Alpha is forced to 1 first, so the fade runs 1 to 0 even for a sprite that was
            // partly transparent.
            target.color = new Color(backupColor.r, backupColor.g, backupColor.b, 1);
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 0, duration)
                .SetId(target.GetInstanceID())
                .SetEase(easing);
        }

        public static Tweener FadeOut(this SpriteRenderer target, float duration, float delay, Ease easing = Ease.InQuad)
        {
            Color backupColor = target.color;
            target.color = new Color(backupColor.r, backupColor.g, backupColor.b, 1);
            return DOTween.To(a =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, a);
            }, target.color.a, 0, duration)
                .SetId(target.GetInstanceID())
                .SetDelay(delay)
                .SetEase(easing);
        }

        /// <summary>
        /// Fade In -> Fade Out WithPingPong
        /// </summary>
        public static Tweener[] FadeInOutWithPingPong(this Graphic target, float duration)
        {
            // The fade-out's delay of duration plus 0.02 s places it just after the fade-in: with
            // duration 0.5 the fade-out runs from 0.52 s to 1.02 s. Both tweens carry the same
            // instance ID.
            Tweener fadeIn = target.FadeIn(duration);
            Tweener fadeOut = target.FadeOut(duration, duration + 0.02f);
            return new Tweener[] { fadeIn, fadeOut, };
        }

        public static Tweener[] FadeInOutWithPingPong(this Graphic target, float duration, float delay)
        {
            Tweener fadeIn = target.FadeIn(duration);
            // Here the caller's delay is the pause at full alpha: duration 0.5 and delay 1 start
            // the fade-out at 1.5 s.
            Tweener fadeOut = target.FadeOut(duration, duration + delay);
            return new Tweener[] { fadeIn, fadeOut, };
        }

        public static Tweener FadeInOutWithLoop(this Graphic target, float duration = 0.5f, int loopCount = 0)
        {
            Color backupColor = target.color;
            // The end alpha is picked from the start one: exactly 1 heads to 0 and any other value
            // heads to 1, so 0.999 fades up. Loops are applied with loopCount as given.
            float alpha = (backupColor.a == 1) ? 0 : 1;
            return DOTween.To(x =>
            {
                target.color = new Color(backupColor.r, backupColor.g, backupColor.b, x);
            }, target.color.a, alpha, duration)
                .SetId(target.GetTweenID())
                .SetEase(Ease.InQuad)
                .SetLoops(loopCount);
        }

        public static Tweener PunchRewindWithType(this Transform target, Types type)
        {
            Tweener tween = null;
            // The scale presets end by setting localScale to Vector3.one, not to the scale held
            // before the punch. A Types value outside the three leaves tween null, and null is
            // returned.
            if (type == Types.UIPunchScaleOnSelect)
            {
                tween = target.DOPunchScale(UIPunchScaleOnSelect.Direction * UIPunchScaleOnSelect.Force,
                    UIPunchScaleOnSelect.Duration, UIPunchScaleOnSelect.Vibrato);
                tween.onComplete = () => { target.localScale = Vector3.one; };
            }
            else if (type == Types.UIPunchScaleOnSuccess)
            {
                tween = target.DOPunchScale(UIPunchScaleOnSuccess.Direction * UIPunchScaleOnSuccess.Force,
                    UIPunchScaleOnSuccess.Duration, UIPunchScaleOnSuccess.Vibrato);
                tween.onComplete = () => { target.localScale = Vector3.one; };
            }
            else if (type == Types.UIPunchPositionOnFailure)
            {
                // Read before the punch starts so the completion handler can put the element back
                // exactly where it was.
                Vector3 origin = target.localPosition;
                tween = target.DOPunchPosition(UIPunchPositionOnFailure.Direction * UIPunchPositionOnFailure.Force,
                    UIPunchPositionOnFailure.Duration, UIPunchPositionOnFailure.Vibrato);
                tween.onComplete = () => { target.localPosition = origin; };
            }
            return tween;
        }

        /// <summary>
        /// Same logic for RectTransform; an argument whose static type is RectTransform binds here
        /// rather than to the Transform overload.
        /// </summary>
        public static Tweener PunchRewindWithType(this RectTransform target, Types type)
        {
            Tweener tween = null;
            if (type == Types.UIPunchScaleOnSelect)
            {
                tween = target.DOPunchScale(UIPunchScaleOnSelect.Direction * UIPunchScaleOnSelect.Force,
                    UIPunchScaleOnSelect.Duration, UIPunchScaleOnSelect.Vibrato);
                tween.onComplete = () => { target.localScale = Vector3.one; };
            }
            else if (type == Types.UIPunchScaleOnSuccess)
            {
                tween = target.DOPunchScale(UIPunchScaleOnSuccess.Direction * UIPunchScaleOnSuccess.Force,
                    UIPunchScaleOnSuccess.Duration, UIPunchScaleOnSuccess.Vibrato);
                tween.onComplete = () => { target.localScale = Vector3.one; };
            }
            else if (type == Types.UIPunchPositionOnFailure)
            {
                Vector3 origin = target.localPosition;
                tween = target.DOPunchPosition(UIPunchPositionOnFailure.Direction * UIPunchPositionOnFailure.Force,
                    UIPunchPositionOnFailure.Duration, UIPunchPositionOnFailure.Vibrato);
                tween.onComplete = () => { target.localPosition = origin; };
            }
            return tween;
        }

        /// <summary>
        /// The caller supplies the scale to restore, and the completion handler sets it once the
        /// punch ends.
        /// </summary>
        public static Tweener PunchScale1Rewind(this Transform transform, Vector3 origin)
        {
            Tweener tween = transform.DOPunchScale(UIPunchScaleInfo1.Direction * UIPunchScaleInfo1.Force,
                UIPunchScaleInfo1.Duration, UIPunchScaleInfo1.Vibrato);
            tween.onComplete = () => { transform.localScale = origin; };
            return tween;
        }

        public static Tweener PunchScale2Rewind(this Transform transform, Vector3 origin)
        {
            Tweener tween = transform.DOPunchScale(UIPunchScaleInfo2.Direction * UIPunchScaleInfo2.Force,
                UIPunchScaleInfo2.Duration, UIPunchScaleInfo2.Vibrato);
            tween.onComplete = () => { transform.localScale = origin; };
            return tween;
        }

        /// <summary>
        /// Uses the shortest preset, a 0.1 bump in 0.15 s with 3 vibrations.
        /// </summary>
        public static Tweener PunchScaleShort1Rewind(this Transform transform, Vector3 origin)
        {
            Tweener tween = transform.DOPunchScale(UIPunchScaleShortInfo1.Direction * UIPunchScaleShortInfo1.Force,
                UIPunchScaleShortInfo1.Duration, UIPunchScaleShortInfo1.Vibrato);
            tween.onComplete = () => { transform.localScale = origin; };
            return tween;
        }

        public static Tweener PunchScale(this RectTransform rectTransform, float scale, float duration, int vibrato, TweenCallback OnCompleted = null)
        {
            Tweener tween = rectTransform.DOPunchScale(Vector2.one * scale, duration, vibrato);
            // Assigning onComplete replaces any earlier completion callback on the tween, so a
            // null OnCompleted leaves none. Vector2.one times scale punches x and y only.
            tween.onComplete = OnCompleted;
            return tween;
        }

        public static Tweener PunchPosition1Rewind(this RectTransform rectTransform, Vector3 origin, UnityEngine.Events.UnityAction OnComplete)
        {
            Tweener tween = rectTransform.DOPunchPosition(UIPunchPositionInfo1.Direction * UIPunchPositionInfo1.Force,
                UIPunchPositionInfo1.Duration, UIPunchPositionInfo1.Vibrato);
            // Restores origin before invoking OnComplete, so the callback sees the element back at
            // rest; this overload uses the force-10 preset.
            tween.onComplete = () =>
            {
                rectTransform.localPosition = origin;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            };
            return tween;
        }

        public static Tweener PunchPosition1Rewind(this Transform transform, Vector3 origin, UnityEngine.Events.UnityAction OnComplete)
        {
            // The Transform overload uses the 0.1 preset instead.
            Tweener tween = transform.DOPunchPosition(PunchPositionInfo1.Direction * PunchPositionInfo1.Force,
                PunchPositionInfo1.Duration, PunchPositionInfo1.Vibrato);
            tween.onComplete = () =>
            {
                transform.localPosition = origin;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            };
            return tween;
        }
    }
}
