/*
 * Plays a short two-page researcher talk through a typing text widget, then closes itself. Setup
 * loads both localized pages and starts the first. Each page registers NextTalk as the
 * typing-completed callback, so finishing one page shows the next. Once the index runs past the
 * last page, the dialog closes.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DialogResearcher : XDialog
    {
        public UITypingText TypingText;

        private string[] m_fullTexts;
        private int m_currentTextIndex;

        public override DialogNames DialogName => DialogNames.Researcher;

        public override void Setup(object[] param)
        {
            base.Setup(param);

            // Restart from the first page every time the dialog is set up, so reopening never
            // resumes mid-talk.
            m_currentTextIndex = 0;
            m_fullTexts = new string[]
            {
                JsonDataManager.FindStringClone("Researcher_Description1"),
                JsonDataManager.FindStringClone("Researcher_Description2"),
            };

            NextTalk();
        }

        public override void Close()
        {
            base.Close();

            if (TypingText != null)
            {
                TypingText.Close();
            }
        }

        private void NextTalk()
        {
            // Closes once no page is left. Example: with 2 pages and index 2, the check 1 > 2 - 2
            // is true.
            if (1 > m_fullTexts.Length - m_currentTextIndex)
            {
                Close();
                return;
            }

            if (TypingText != null)
            {
                string current = m_fullTexts[m_currentTextIndex];

                TypingText.SetFullText(current);
                TypingText.ResetText();
                TypingText.RefreshFont();
                TypingText.StartTyping();
                // Re-registering NextTalk here is what chains the pages. Without a TypingText
                // nothing calls NextTalk again, so the index advances once and the dialog stays
                // open.
                TypingText.RegisterCompletedEvent(NextTalk);
            }

            m_currentTextIndex++;
        }
    }
}
