/*
 * Scrolls a credits layout upward every frame and asks the game to move to the next stage once the
 * content has scrolled past the screen. Each Update reads the UI command, picks the fast or slow
 * step, moves the content, then checks the exit position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class CreditController : XBehaviour
    {
        public StageNames[] AppearanceStageNames;

        public CommandNames Command;
        public float SlowScrollSpeed = 2f;
        public float FastScrollSpeed = 20f;
        public RectTransform Rect;
        public VerticalLayoutGroup LayoutGroup;

        private UICommandInfo _command;

        #region Methods
        public override void AutoGetComponents()
        {
            this.LayoutGroup = GetComponentInChildren<VerticalLayoutGroup>();
            if (this.LayoutGroup != null)
            {
                // Rect is taken from the layout group's own object, so scrolling moves the
                // laid-out content. It stays null when no layout group is found, and scrolling and
                // the exit check then do nothing.
                this.Rect = this.LayoutGroup.GetComponent<RectTransform>();
            }
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (this.LayoutGroup != null)
            {
                // The layout is forced once at start so that sizeDelta holds the laid-out content
                // height before the exit check reads it.
                this.LayoutGroup.SetLayoutVertical();
            }
        }
        #endregion

        private void Update()
        {
            this._command = InputManager.GetUICommand();
            if (this._command.upgradeTime > 0)
            {
                this.FastScrolling();
            }
            else
            {
                this.SlowScrolling();
            }

            if (this.Rect != null)
            {
                // Example: content 1000 tall on a 1080-pixel screen sends the event once anchored
                // y exceeds 2080, and the check keeps sending it on every frame after that.
                if (this.Rect.anchoredPosition.y > (this.Rect.sizeDelta.y + Screen.height))
                {
                    GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
                }
            }
        }

        private void FastScrolling()
        {
            if (this.Rect != null)
                this.Rect.anchoredPosition = new Vector2(this.Rect.anchoredPosition.x, this.Rect.anchoredPosition.y + this.FastScrollSpeed);
        }

        private void SlowScrolling()
        {
            if (this.Rect != null)
                this.Rect.anchoredPosition = new Vector2(this.Rect.anchoredPosition.x, this.Rect.anchoredPosition.y + this.SlowScrollSpeed);
        }
    }
}
