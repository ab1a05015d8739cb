/*
 * Base for modal dialogs. Open clears pending UI commands, starts the input block, pauses game
 * time unless IsBlockStopTimer is set, registers this dialog with DialogManager, resets joystick
 * vibration, and then shows and activates itself. Close resumes time under the same condition,
 * runs the close callbacks, clears the registration and deactivates before hiding. DialogManager
 * tracks one dialog at a time, since each Open overwrites OpenedDialog and each Close sets it to
 * null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class XDialog : XInputUIModule
    {
        public UnityAction OnCloseCallback;
        public UnityAction<bool> OnCloseCallback2;

        protected override void OnInit()
        {
            base.OnInit();

            // Dialogs start hidden until Open is called.
            SetActive(false);
        }

        public virtual void Open()
        {
            InputManager.ResetUICommand();

            StartInputBlockTimeOnOpen();

            if (IsBlockStopTimer == false)
            {
                XTimeManager.Instance.Pause();
            }

            DialogManager.Instance.OpenedDialog = this;

            if (JoystickVibrate.Instance != null)
            {
                JoystickVibrate.Instance.ResetVibration();
            }

            SetActive(true);
            Activate();
        }

        public virtual void Close()
        {
            if (IsBlockStopTimer == false)
            {
                XTimeManager.Instance.Resume();
            }

            // Callbacks run before OpenedDialog is cleared, so they still see this dialog
            // registered.
            OnClose();

            DialogManager.Instance.OpenedDialog = null;
            Deactivate();
            SetActive(false);
        }

        public virtual void Close(float delayTime)
        {
            // Closes after the given delay through a coroutine timer.
            CoroutineNextTimer(delayTime, Close);
        }

        protected virtual void OnClose()
        {
            // The plain callback runs first, then the bool callback receives _isSuccessed.
            if (OnCloseCallback != null)
            {
                OnCloseCallback();
            }
            if (OnCloseCallback2 != null)
            {
                OnCloseCallback2(_isSuccessed);
            }
        }

        public virtual void Setup(object[] param)
        {
        }

        public override void Cancel()
        {
            // Cancel input closes the dialog unless IsBlockInputClose is set.
            if (IsBlockInputClose == false)
            {
                Close();
            }
        }

        public virtual void CancelToggleGroup()
        {
        }

        public void SetClosedCallback(UnityAction OnClosed)
        {
            // Replaces any previous callback rather than adding to it.
            OnCloseCallback = OnClosed;
        }

        public void SetClosedCallback(UnityAction<bool> OnClosed)
        {
            OnCloseCallback2 = OnClosed;
        }

        public void ResetClosedCallback()
        {
            OnCloseCallback = null;
            OnCloseCallback2 = null;
        }

        public virtual void SetFollowing(Transform target)
        {
        }

        public virtual DialogNames DialogName { get; }
    }
}
