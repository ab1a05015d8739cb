/*
 * Language selection panel that hands cursor movement and selection to a UIToggleGroup. Activate
 * puts the cursor on the current language and decides it without OnSeclet, so the stored language
 * shows as chosen. Decide asks the toggle group to decide the highlighted entry. The
 * ChangeLanguage methods each write one fixed language to settings.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCLanguageControl : XInputUIModule
    {
        public GameObject Rect;
        public XDialog DialogParent;
        public UIToggleGroup ToggleGroup;

        public override void AutoGetComponents()
        {
            Rect = transform.Find("Rect").gameObject;
            ToggleGroup = GetComponentInChildren<UIToggleGroup>();
            DialogParent = this.FindFirstParentCompnent<XDialog>();
        }

        /// <summary>
        /// Closes the panel and hands input back to the parent dialog.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Deactivate();
            DeactivateDialog();
        }

        public override void Activate()
        {
            Rect.SetActive(true);
            base.Activate();

            GameLanguages language = GameApp.data.setting.GetLanguage();
            // The enum's integer value is used as the toggle index, so the toggle order must match
            // the GameLanguages order.
            _selectedIndex = BitConvert.Enum32ToInt(language);
            OnMove();

            DecideWithoutSFX();
        }

        /// <summary>
        /// Blocks this module's own input once hidden.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            Rect.SetActive(false);
            SetInputBlock(true);
        }

        public void DeactivateDialog()
        {
            if (DialogParent != null)
            {
                DialogParent.SetInputBlock(false);
                DialogParent.CancelToggleGroup();
            }
        }

        /// <summary>
        /// Moves within the toggle group only; _selectedIndex is not changed here.
        /// </summary>
        protected override void MoveUp()
        {
            ToggleGroup.MoveUp();
        }

        protected override void MoveDown()
        {
            ToggleGroup.MoveDown();
        }

        protected override void OnMove()
        {
            base.OnMove();

            if (ToggleGroup != null)
            {
                ToggleGroup.Select(_selectedIndex);
            }
        }

        /// <summary>
        /// After OnSeclet, decides and then cancels the toggle group.
        /// </summary>
        protected override void Decide()
        {
            base.Decide();
            if (ToggleGroup != null)
            {
                ToggleGroup.Decide();
                OnSeclet();

                ToggleGroup.Cancel();
            }
        }

        /// <summary>
        /// Same as Decide, but without the OnSeclet call.
        /// </summary>
        protected void DecideWithoutSFX()
        {
            base.Decide();
            if (ToggleGroup != null)
            {
                ToggleGroup.Decide();
                ToggleGroup.Cancel();
            }
        }

        public void ChangeLanguageKorean()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.Korean);
        }

        public void ChangeLanguageEnglish()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.English);
        }

        public void ChangeLanguageChineseSimplified()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.ChineseSimplified);
        }

        public void ChangeLanguageChineseTraditional()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.ChineseTraditional);
        }

        public void ChangeLanguageJapanese()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.Japanese);
        }

        public void ChangeLanguageRussian()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.Russian);
        }

        public void ChangeLanguageGerman()
        {
            GameApp.data.setting.SetGameLanguage(GameLanguages.German);
        }
    }
}
