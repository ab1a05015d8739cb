/*
 * Types a line of text out character by character at WordsPerSecond, resizing a parent background
 * and looping a random typing sound while it runs. While a line is set, LateUpdate watches for a
 * submit press. During typing, the press shows the whole line at once. After typing, the press
 * clears the text and fires the registered completion callback, which UITalkBox uses to move to
 * the next line. Close stops everything and empties the line, which also stops input from being
 * read.
 */
using System.Collections;
using ObmeRix.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UITypingText : UCBaseText
    {
        public float WordsPerSecond; // 초당 출력되는 글자수
        public float DespawnDelayTime; // 디스폰 딜레이 시간
        public string CurrentText; // 현재 출력되는 텍스트

        public string FullText; // 전체 텍스트내용
        public UITextBackground TypingTextBackground;
        public UIInputIcon InputIcon;
        public AudioClip[] TypingSFXs;
        private AudioObject SpawnedSFX;

        public UnityAction OnCompletedCallback;
        private UnityAction onCompletedTalkCallback;

        private Coroutine _typingCoroutine;
        private KeyCode m_keyCodeToNextTalk;
        private UICommandInfo UICommand;

        public override void AutoGetComponents()
        {
            // The background is searched for among this object's parents, not its children.
            TypingTextBackground = ComponentEx.FindFirstParentCompnent<UITextBackground>(this);
        }

        private void LateUpdate()
        {
            // Input is read only while a full text is set; Close and ResetFullText end this.
            if (!string.IsNullOrEmpty(FullText))
            {
                UICommand = InputManager.GetUICommand();
                if (UICommand.isChanged && UICommand.submit)
                {
                    OnButtonDown();
                    // The handled command is reset after use so the same press is not handled
                    // twice.
                    InputManager.ResetUICommand();
                }
            }
        }

        private void OnButtonDown()
        {
            // StopTyping is true while the typing coroutine exists, which includes the
            // DespawnDelayTime wait after the last character. A press during that wait just shows
            // the full text again.
            if (StopTyping())
            {
                SetText(FullText);

                ResizeBackground();
            }
            else
            {
                ResetText();
                StopTypingSFX();

                // In UITalkBox this callback is NextTalk, which starts the next line or closes the
                // box.
                CallCompletedEvent();

                ResizeBackground();
            }
        }

        /// <summary>
        /// 타이핑 텍스트 닫기
        /// </summary>
        public void Close()
        {
            StopTyping();
            ResetText();
            ResetFullText();
            ResetBackgroundSize();
            DeactivateInputIcon();

            // With the callback dropped, no later press can advance a closed talk.
            UnregisterCompletedEvent();
        }

        #region FullText

        /// <summary>
        /// 텍스트 설정
        /// </summary>
        public void SetFullText(string fullText)
        {
            this.FullText = fullText;
        }

        /// <summary>
        /// 텍스트 리셋
        /// </summary>
        public void ResetFullText()
        {
            this.FullText = null;
        }

        #endregion FullText

        #region Typing

        /// <summary>
        /// 타이핑 시작
        /// </summary>
        public void StartTyping()
        {
            DeactivateInputIcon();
            ResetBackgroundSize();

            _typingCoroutine = StartXCoroutine(ProcessTyping());
        }

        /// <summary>
        /// 타이핑 처리
        /// </summary>
        private IEnumerator ProcessTyping()
        {
            // The first character is delayed by one frame after StartTyping.
            yield return null;

            float elapsedTime = 0f;
            PlayTypingSFX();

            // With a rate of zero the loop is skipped and the whole line appears at once.
            if (!Mathf.Approximately(WordsPerSecond, 0f))
            {
                while (!FullText.Equals(CurrentText))
                {
                    elapsedTime += Time.deltaTime;

                    CurrentText = GetWords(FullText, elapsedTime * this.WordsPerSecond);

                    SetText(CurrentText);
                    ResizeBackground();

                    yield return null;
                }
            }

            StopTypingSFX();

            SetText(FullText);
            ResizeBackground();
            ActivateInputIcon();

            // The coroutine handle stays set during this wait, so StopTyping still reports typing
            // until the wait ends.
            if (!Mathf.Approximately(DespawnDelayTime, 0f))
            {
                yield return new WaitForSeconds(DespawnDelayTime);
            }

            _typingCoroutine = null;
        }

        /// <summary>
        /// 타이핑 멈추고 출력하기
        /// </summary>
        /// <returns>true 타이핑이 진행 중이었습니다.</returns>
        private bool StopTyping()
        {
            if (this._typingCoroutine != null)
            {
                StopTypingSFX();
                if (InputIcon != null)
                    InputIcon.SetActive(true);
                StopXCoroutine(ref _typingCoroutine);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first characters of text, one fewer than the count rounded up. A count of
        /// 2.5 gives 2 characters and 2.0 gives 1. Only a count greater than the text length
        /// returns the whole text, which ends the typing loop.
        /// </summary>
        private string GetWords(string text, float wordCount)
        {
            float wordCountTemp = wordCount;
            for (int i = 0; i < text.Length; i++)
            {
                wordCountTemp -= 1f;
                this.SetText(CurrentText);
                ResizeBackground();

                if (wordCountTemp <= 0f)
                    return text.Substring(0, i);
            }

            return text;
        }
        #endregion Typing

        #region Background

        /// <summary>
        /// 배경 사이즈 조절
        /// </summary>
        private void ResizeBackground()
        {
            if (TypingTextBackground != null)
            {
                TypingTextBackground.ResizeBackground();
            }
        }

        /// <summary>
        /// 배경 사이즈 리셋
        /// </summary>
        private void ResetBackgroundSize()
        {
            if (TypingTextBackground != null)
            {
                TypingTextBackground.ResetBackgroundSize();
            }
        }

        #endregion Background

        #region Input Icon

        private void ActivateInputIcon()
        {
            if (this.InputIcon != null)
            {
                this.InputIcon.SetActive(true);
            }
        }

        private void DeactivateInputIcon()
        {
            if (this.InputIcon != null)
            {
                this.InputIcon.SetActive(false);
            }
        }

        #endregion Input Icon

        #region Sound

        private void PlayTypingSFX()
        {
            if (TypingSFXs == null)
                return;

            if (TypingSFXs.Length == 0)
                return;

            AudioClip audioClip = this.TypingSFXs[RandomEx.Range(0, TypingSFXs.Length)];

            if (audioClip != null)
            {
                // The clip loops until StopTypingSFX runs, which happens when typing ends, is
                // skipped, or is closed.
                SpawnedSFX = AudioManager.PlaySFXLoop(audioClip);
            }
        }

        private void StopTypingSFX()
        {
            if (SpawnedSFX != null)
            {
                AudioManager.StopSFX(SpawnedSFX);
                SpawnedSFX = null;
            }
        }

        #endregion Sound

        #region Event Callback

        private void CallCompletedEvent()
        {
            if (onCompletedTalkCallback != null)
                onCompletedTalkCallback();
        }

        public void RegisterCompletedEvent(UnityAction callback)
        {
            // Uses assignment, not +=, so only the most recently registered callback is kept.
            onCompletedTalkCallback = callback;
        }

        private void UnregisterCompletedEvent()
        {
            onCompletedTalkCallback = null;
        }

        #endregion Event Callback
    }
}
