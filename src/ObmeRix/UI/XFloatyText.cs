/*
 * Floating text that shows either a string or a number, styled per FloatyTextTypes from settings
 * held by a guide component. ApplyFontType places the rect at an offset plus random jitter, then
 * sets font size and color, velocity and a move delay, and schedules fade-out and automatic
 * despawn. Move advances the rect by velocity times the frame time, so it is meant to be called
 * once per frame. Recycle reuses an instance by resetting its position and rescheduling fade and
 * despawn. XFloatyTextGuide holds the per-type entries, and each XFloatyTextInfo is one
 * serializable entry whose type is also stored as a string.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class XFloatyText : XBehaviour
    {
        public FloatyTextTypes Type;
        public Transform Rect;
        public AutoDespawn AutoDespawn;
        public XFloatyTextGuide Guide;

        public UCBaseText ContentText;
        public UCBaseText NumberText;
        public UITextBackground ContentBackground;
        public UITextBackground NumberBackground;
        public UCBaseImage CriticalIcon;

        public UIFollowObject FollowObject;

        /// <summary>
        /// Gate for Move. StartWaitMove sets it once the type's move wait time has passed.
        /// </summary>
        private bool _isMovable;
        /// <summary>
        /// Units per second added to the rect's local position.
        /// </summary>
        private Vector3 _velocity;
        /// <summary>
        /// Last number shown, kept so AddNumber can add to it.
        /// </summary>
        private int _number;

        /// <summary>
        /// Finds the children by fixed paths under "Rect". If a child is renamed, its field stays
        /// null and the null-checked methods skip that element.
        /// </summary>
        public override void AutoGetComponents()
        {
            this.AutoDespawn = GetComponent<AutoDespawn>();
            this.FollowObject = GetComponent<UIFollowObject>();
            this.Rect = transform.Find("Rect");

            this.NumberBackground = this.FindComponent<UITextBackground>("Rect/#Number");
            this.NumberText = this.FindComponent<UCBaseText>("Rect/#Number/NumberText");
            this.CriticalIcon = this.FindComponent<UCBaseImage>("Rect/#Number/CriticalIcon");

            this.ContentBackground = transform.FindComponent<UITextBackground>("Rect/#Content");
            this.ContentText = transform.FindComponent<UCBaseText>("Rect/#Content/ContentText");
        }

        public void Move()
        {
            // Move does nothing if it is not yet allowed, if there is no rect, or if the velocity
            // is zero.
            if (_isMovable == false)
            {
                return;
            }

            if (this.Rect == null)
            {
                return;
            }

            if (_velocity.IsZero())
            {
                return;
            }

            // Example: velocity (0, 1) at 60 frames per second moves the rect about 0.0167 units
            // per frame.
            this.Rect.transform.localPosition += _velocity * Time.deltaTime;
        }

        public void Recycle()
        {
            // Recycle resets position and schedules, but it does not reapply size, color or
            // velocity, and it does not change the move gate.
            ResetPosition();

            XFloatyTextInfo info = Guide.GetInfo(Type);

            // The pending despawn is stopped so the new one counts from the full time.
            StopDespawn();

            if (info.FadeOutDuration.IsZero() == false)
            {
                // The running fade is stopped so the new fade starts again from full alpha.
                StopFadeOut();
                FadeOut(info.FadeOutDelayTime, info.FadeOutDuration);
                // Despawn covers delay plus fade. Example: a delay of 0.3 and a fade of 0.7
                // despawn after 1.0 second.
                StartDespawn(info.FadeOutDuration + info.FadeOutDelayTime);
            }
            else
            {
                // Without a fade, the type's plain Duration sets the lifetime.
                StartDespawn(info.Duration);
            }
        }

        public void SetPosition(Vector3 offset)
        {
            if (this.Rect != null)
            {
                this.Rect.transform.localPosition = offset;
            }
        }

        public void ResetPosition()
        {
            if (this.Rect != null)
            {
                this.Rect.transform.localPosition = Vector3.zero;
            }
        }

        public void FadeOut(float delayTime, float duration)
        {
            if (this.ContentText != null)
            {
                // Alpha is set back to 1 first, so a text that already faded becomes visible
                // before fading again.
                this.ContentText.SetAlpha(1);
                this.ContentText.FadeOut(delayTime, duration);
            }

            if (this.NumberText != null)
            {
                this.NumberText.SetAlpha(1);
                this.NumberText.FadeOut(delayTime, duration);
            }
        }

        public void StopFadeOut()
        {
            if (this.ContentText != null)
            {
                this.ContentText.StopFadeOut();
            }

            if (this.NumberText != null)
            {
                this.NumberText.StopFadeOut();
            }
        }

        /// <summary>
        /// Switches to content mode: number elements are hidden, content is shown, and the
        /// background is resized after the new text is set.
        /// </summary>
        public void SetText(string content)
        {
            SetActiveContent(true);
            SetActiveNumber(false);
            SetContentText(content);
            ResizeContentBackground();
        }

        public void SetNumber(int number)
        {
            SetActiveContent(false);
            SetActiveNumber(true);
            // Stored before display so AddNumber can build on it. Example: SetNumber(120) and then
            // AddNumber(30) show 150.
            _number = number;
            SetNumberText(number.ToString());
            ResizeNumberBackground();
        }

        /// <summary>
        /// Always ends in number mode. Recycle does not clear _number, so after reuse this adds to
        /// the value shown before unless SetNumber is called first.
        /// </summary>
        public void AddNumber(int number)
        {
            SetNumber(_number + number);
        }

        private void StartDespawn(float duration)
        {
            // A duration of about zero schedules nothing, so the text stays until something else
            // despawns it.
            if (this.AutoDespawn != null && Mathf.Approximately(0, duration) == false)
            {
                this.AutoDespawn.Duration = duration;
                this.AutoDespawn.StartDespawnWithDuration();
            }
        }

        public void StopDespawn()
        {
            if (this.AutoDespawn != null)
            {
                this.AutoDespawn.StopDespawn();
            }
        }

        public void RegisterCallbackDespawn(UnityAction action)
        {
            if (this.AutoDespawn != null)
            {
                this.AutoDespawn.RegisterDespawnEvent(action);
            }
        }

        private void SetActiveContent(bool value)
        {
            if (this.ContentText != null)
            {
                this.ContentText.SetActive(value);
            }

            if (this.ContentBackground != null)
            {
                this.ContentBackground.SetActive(value);
            }
        }

        private void SetActiveNumber(bool value)
        {
            if (this.NumberText != null)
            {
                this.NumberText.SetActive(value);
            }

            if (this.NumberBackground != null)
            {
                this.NumberBackground.SetActive(value);
            }
        }

        private void SetContentText(string content)
        {
            if (this.ContentText != null)
            {
                // The old text is cleared before the new value is applied through
                // SetTextNextFixedDelta.
                this.ContentText.ResetText();
                this.ContentText.SetTextNextFixedDelta(content);
            }
        }

        private void SetNumberText(string content)
        {
            if (this.NumberText != null)
            {
                this.NumberText.ResetText();
                this.NumberText.SetTextNextFixedDelta(content);
            }
        }

        private void ResizeContentBackground()
        {
            if (this.ContentBackground != null)
            {
                this.ContentBackground.ResizeBackground();
            }
        }

        private void ResizeNumberBackground()
        {
            if (this.NumberBackground != null)
            {
                this.NumberBackground.ResizeBackground();
            }
        }

        /// <summary>
        /// Changing the type reapplies every setting, including a new random offset and a new fade
        /// and despawn schedule.
        /// </summary>
        public void SetFontType(FloatyTextTypes fontType)
        {
            this.Type = fontType;
            ApplyFontType();
        }

        public void ApplyFontType()
        {
            // Without a guide or a matching entry, nothing changes: position, style and despawn
            // keep their current state.
            if (this.Guide == null)
            {
                return;
            }

            var info = this.Guide.GetInfo(Type);
            if (info == null)
            {
                return;
            }

            // Example: Offset (0, 50) and RandomArea (20, 10) place the rect with x between -20
            // and 20 and y between 40 and 60. A zero area uses the offset exactly.
            if (info.RandomArea.IsZero() == false)
            {
                float x = RandomEx.Range(-info.RandomArea.x, info.RandomArea.x);
                float y = RandomEx.Range(-info.RandomArea.y, info.RandomArea.y);

                Vector2 offset = info.Offset + new Vector2(x, y);
                // The Vector2 offset becomes a Vector3 with z 0, so the rect stays on its local
                // plane.
                SetPosition(offset);
            }
            else
            {
                SetPosition(info.Offset);
            }

            // Localized sizing lets each text component refresh its own size; otherwise the
            // guide's fixed size goes to both texts.
            if (info.UseLocalizeFontSize)
            {
                RefreshFontSize();
            }
            else
            {
                SetFontSize(info.FontSize);
            }

            SetFontColor(info.FontColor);
            SetVelocity(info.Velocity);
            // With a MoveWaitTime of 0.5, the text stays still for half a second and then drifts
            // at the set velocity.
            StartWaitMove(info.MoveWaitTime);
            // The critical icon gets only FadeOutDuration and not the delay, so it starts fading
            // right away while the texts wait out their delay.
            SetCriticalIcon(info.FadeOutDuration);

            if (info.FadeOutDuration.IsZero() == false)
            {
                FadeOut(info.FadeOutDelayTime, info.FadeOutDuration);
                StartDespawn(info.FadeOutDelayTime + info.FadeOutDuration);
            }
            else
            {
                StartDespawn(info.Duration);
            }
        }

        private void RefreshFontSize()
        {
            if (this.ContentText != null)
            {
                this.ContentText.RefreshFontSize();
            }

            if (this.NumberText != null)
            {
                this.NumberText.RefreshFontSize();
            }
        }

        private void SetFontSize(int fontSize)
        {
            if (this.ContentText != null)
            {
                this.ContentText.SetFontSize(fontSize);
            }

            if (this.NumberText != null)
            {
                this.NumberText.SetFontSize(fontSize);
            }
        }

        private void SetFontColor(Color color)
        {
            if (this.ContentText != null)
            {
                this.ContentText.SetColor(color);
            }

            if (this.NumberText != null)
            {
                this.NumberText.SetColor(color);
            }
        }

        private void SetVelocity(Vector2 velocity)
        {
            _velocity = velocity;
        }

        public override void PunchScale2Rewind()
        {
            if (this.Rect != null)
            {
                PunchScale2RewindWithCustomTarget(Rect);
            }
        }

        private void StartWaitMove(float waitTime)
        {
            if (Mathf.Approximately(0, waitTime) == false)
            {
                _isMovable = false;
                CoroutineNextTimer(waitTime, () =>
                {
                    _isMovable = true;
                });
            }
            else
            {
                _isMovable = true;
            }
        }

        private void SetCriticalIcon(float fadeDuration)
        {
            if (this.CriticalIcon != null)
            {
                // Only CriticalDamage shows the icon; every other type hides it.
                bool isCrit = this.Type == FloatyTextTypes.CriticalDamage;

                this.CriticalIcon.SetActive(isCrit);

                if (isCrit)
                {
                    this.CriticalIcon.SetAlpha(1.0F);
                    this.CriticalIcon.FadeOut(fadeDuration);
                }
            }
        }

        public void ResetFollowObject(Transform target)
        {
            if (this.FollowObject != null)
            {
                // Forces an immediate despawn only when this text is following exactly the given
                // transform.
                if (this.FollowObject.m_followingPoint == target)
                {
                    this.AutoDespawn.ForceDespawn();
                }
            }
        }
    }

    #region Guide

    public class XFloatyTextGuide : XBehaviour
    {
        public XFloatyTextInfo[] Infos;

        /// <summary>
        /// When Infos is empty, it builds six default entries for the integers 0 to 5 converted to
        /// FloatyTextTypes: size 30, white, moving up, with no wait. Their fade and duration fields
        /// stay zero, so those entries never schedule a timed despawn.
        /// </summary>
        public override void AutoSetting()
        {
            if (this.Infos == null || this.Infos.Length == 0)
            {
                this.Infos = new XFloatyTextInfo[6];

                for (int i = 0; i < this.Infos.Length; i++)
                {
                    this.Infos[i] = new XFloatyTextInfo
                    {
                        Type = BitConvert.IntToEnum32<FloatyTextTypes>(i),
                        FontSize = 30,
                        FontColor = Color.white,
                        Velocity = Vector2.up,
                        MoveWaitTime = 0.0f,
                    };
                }
            }
            else
            {
                for (int i = 0; i < this.Infos.Length; i++)
                {
                    // Existing entries take their Type from FontString, so for serialized data the
                    // string is the key that counts. A Type edited on its own is overwritten here.
                    this.Infos[i].StringToEnum();
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the type, so a duplicate later in the
        /// list is never used. It returns null when there is no match.
        /// </summary>
        public XFloatyTextInfo GetInfo(FloatyTextTypes fontType)
        {
            if (this.Infos != null && this.Infos.Length > 0)
            {
                for (int i = 0; i < this.Infos.Length; i++)
                {
                    if (this.Infos[i].Type == fontType)
                    {
                        return this.Infos[i];
                    }
                }
            }

            return null;
        }
    }

    [Serializable]
    public class XFloatyTextInfo
    {
        public FloatyTextTypes Type;
        /// <summary>
        /// String form of Type; EnumToString and StringToEnum copy one into the other.
        /// </summary>
        public string FontString;
        public bool UseLocalizeFontSize;
        public int FontSize;
        public Color FontColor;
        public Vector2 Velocity;
        public Vector2 Offset;
        /// <summary>
        /// Half-extents of the random jitter added to Offset on each apply.
        /// </summary>
        public Vector2 RandomArea;
        /// <summary>
        /// Seconds to wait before Move is allowed to shift the rect.
        /// </summary>
        public float MoveWaitTime;
        public float FadeOutDelayTime;
        public float FadeOutDuration;
        /// <summary>
        /// Lifetime in seconds, used only when FadeOutDuration is zero.
        /// </summary>
        public float Duration;

        public void EnumToString()
        {
            FontString = Type.ToString();
        }

        public void StringToEnum()
        {
            Type = EnumConverter.ConvertTo<FloatyTextTypes>(FontString);
        }
    }

    #endregion Guide
}
