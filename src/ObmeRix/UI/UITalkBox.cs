/*
 * Shows a sequence of talk lines with a speaker portrait and typed text, as a pooled object
 * created by UITalkBoxManager. Setup stores the lines and clears callbacks. Open locks character
 * input, plays the open animation, raises the opened callback and starts the first line. Each line
 * hands NextTalk to the typing text as its completion callback, so a finished line advances to the
 * next one. After the last line, Close stops typing, raises the closed callback, unlocks input and
 * despawns.
 */
using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UITalkBox : XBehaviour, IPoolable
    {
        public const string kPortraitNameFormat = "portrait_{0}";
        private int _currentIndex; // 현재 재생할 TalkBox 인덱스
        private UnityAction _onClosedEvent;
        private UnityAction _onOpenedEvent;
        public Animator Animator;
        public UIInputIcon InputIcon;
        public bool IsOpened;
        public UCPortrait Portrait;
        public UnityEngine.RectTransform Rect;
        public UITypingText TypingText;

        private TalkStringData[] _talkDatas;

        public override void AutoGetComponents()
        {
            this.InputIcon = GetComponentInChildren<UIInputIcon>();
            this.Rect = this.FindComponent<RectTransform>("Rect");
        }

        public override void AutoSetting()
        {
            this.Animator = GetComponent<Animator>();
            this.TypingText = GetComponentInChildren<UITypingText>();
            this.Portrait = GetComponentInChildren<UCPortrait>();
        }

        #region IPoolable

        public void OnSpawn()
        {
            // Width 1 and height 0: the box is reset to zero height both when taken from the pool
            // and when returned to it.
            if (this.Rect != null)
                this.Rect.sizeDelta = new Vector2(1f, 0f);
        }

        public void OnDespawn()
        {
            if (this.Rect != null)
                this.Rect.sizeDelta = new Vector2(1f, 0f);
        }

        #endregion IPoolable

        #region Cloase

        private void Despawn()
        {
            ResourcesManager.Despawn(gameObject);
            // Clears the manager's reference only if it still points at this box, so the manager
            // builds a new box on the next open.
            if (UITalkBoxManager.Instance.Talkbox == this)
                UITalkBoxManager.Instance.Talkbox = null;
        }

        #endregion Cloase

        #region Talk

        public void Setup(TalkStringData[] datas)
        {
            // Null or empty input is ignored, leaving any earlier lines, index and callbacks in
            // place.
            if (datas == null || datas.Length == 0)
                return;
            _talkDatas = datas;
            _currentIndex = 0;

            // Callbacks are added with +=, so they are cleared here to drop those registered for
            // an earlier talk.
            ClearOpenedCallback();
            ClearClosedCallback();
        }

        #endregion

        #region Open & Close

        public void Open()
        {
            // Character input stays locked until Close unlocks it.
            GameOption.LockCharacterInput();

            IsOpened = true;
            _currentIndex = 0;
            InputIcon.LoadIcon();

            UpdateAnimatorTrigger("Open");
            CallOpenedEvent();

            NextTalk();
        }

        public void Close()
        {
            IsOpened = false;
            UpdateAnimatorTrigger("Close");

            CloseTyping();
            CallClosedEvent();
            
            GameOption.UnlockCharacterInput();

            Despawn();
        }

        #endregion Open & Close

        #region NextTalk

        private void SetPortrait(SpeakerNames speakerName)
        {
            if (this.Portrait != null)
            {
                this.Portrait.Setup(speakerName.ToString());
            }
        }

        private void NextTalk()
        {
            if (_talkDatas != null && _talkDatas.Length > _currentIndex)
            {
                SetPortrait(_talkDatas[_currentIndex].Speaker);
                if (this.TypingText != null)
                {
                    this.TypingText.SetFullText(_talkDatas[_currentIndex].GetString());
                    this.TypingText.ResetText();
                    this.TypingText.RefreshFont();
                    this.TypingText.StartTyping();
                    // Makes the typing text call back into this method when the player submits
                    // after a line has finished. The registration replaces any earlier one.
                    this.TypingText.RegisterCompletedEvent(NextTalk);
                }

                // The index moves past the line just started, so the next call shows the following
                // line or, after the last line, closes the box.
                ++_currentIndex;
            }
            else
            {
                // Reached when the lines run out, or at once if there were no lines.
                Close();
            }
        }

        #endregion NextTalk

        #region Animator

        private void UpdateAnimatorTrigger(string triggerName)
        {
            if (this.Animator != null)
            {
                this.Animator.UpdateAnimatorTriggerIfExists(triggerName);
            }
        }

        #endregion Animator

        #region Typing Texts

        private void CloseTyping()
        {
            if (this.TypingText != null)
            {
                this.TypingText.Close();
            }
        }

        #endregion TypingTexts

        #region Opened Event

        public void RegisterOpenedCallback(UnityAction action)
        {
            this._onOpenedEvent += action;
        }

        public void ClearOpenedCallback()
        {
            _onOpenedEvent = null;
        }

        private void CallOpenedEvent()
        {
            if (_onOpenedEvent != null)
                _onOpenedEvent();
        }

        #endregion Opened Event

        #region Closed Event

        public void RegisterClosedCallback(UnityAction action)
        {
            _onClosedEvent += action;
        }

        public void ClearClosedCallback()
        {
            _onClosedEvent = null;
        }

        private void CallClosedEvent()
        {
            if (_onClosedEvent != null)
                _onClosedEvent();
        }

        #endregion Closed Event
    }
}
