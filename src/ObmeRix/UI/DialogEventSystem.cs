/*
 * Toggles the pause and information dialogs from UI input on each late frame, and does nothing
 * while GameOption.IsLockUIInput is set. A command opens its dialog only when no dialog is open,
 * and closes it only when that same dialog is the open one. When another dialog is open, the
 * command is left unhandled and not reset.
 */
using ObmeRix;
using UnityEngine;

namespace ObmeRix.UI
{
	public class DialogEventSystem : MonoBehaviour
	{
		private UICommandInfo uiCommand;

		private void LateUpdate()
		{
			if (GameOption.IsLockUIInput)
				return;

			uiCommand = InputManager.GetUICommand();
			// Pause is checked first, so an information command in the same frame is ignored.
			if (uiCommand.pause)
			{
				if (DialogManager.Instance.OpenedDialog == null)
				{
					OpenPause();
					InputManager.ResetUICommand();
					return;
				}
				else
				{
					if (DialogManager.Instance.OpenedDialog.DialogName == DialogNames.Pause)
					{
						ClosePause();
						InputManager.ResetUICommand();
						return;
					}
				}
			}
			else if (uiCommand.information)
			{
				if (DialogManager.Instance.OpenedDialog == null)
				{
					OpenMenu();
					InputManager.ResetUICommand();
					return;
				}
				else
				{
					if (DialogManager.Instance.OpenedDialog.DialogName == DialogNames.Information)
					{
						CloseMenu();
						InputManager.ResetUICommand();
						return;
					}
				}
			}
		}

		public bool OpenMenu()
		{
			var dialog = DialogManager.Instance.Get(DialogNames.Information);
			if (dialog != null)
			{
				// The dialog is opened, then set up with an empty parameter array, then its closed
				// callback is reset.
				object[] parameter = { };
				dialog.Open();
				dialog.Setup(parameter);
				dialog.ResetClosedCallback();
				return true;
			}
			return false;
		}

		public void CloseMenu()
		{
			// Expects a dialog to be open; a dialog flagged IsBlockInputClose stays open.
			if (!DialogManager.Instance.OpenedDialog.IsBlockInputClose)
			{
				var dialog = DialogManager.Instance.Get(DialogNames.Information);
				if (dialog != null)
				{
					dialog.Close();
				}
			}
		}

		public bool OpenPause()
		{
			var dialog = DialogManager.Instance.Get(DialogNames.Pause);
			if (dialog != null)
			{
				object[] parameter = { };
				dialog.Open();
				dialog.Setup(parameter);
				dialog.ResetClosedCallback();
				return true;
			}
			return false;
		}

		public void ClosePause()
		{
			if (!DialogManager.Instance.OpenedDialog.IsBlockInputClose)
			{
				var dialog = DialogManager.Instance.Get(DialogNames.Pause);
				if (dialog != null)
				{
					dialog.Close();
				}
			}
		}
	}
}
