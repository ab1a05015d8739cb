/*
 * Shows a core's type icon and its enhance-style name, both taken from the static core data; a
 * None name leaves the current display unchanged.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
	public class UCEnhanceCoreItem : XBehaviour
	{
		public CoreNames CoreName;
		public UICoreTypeIcon CoreTypeIcon;
		public UCCoreText CoreUpgradeText;

		public override void AutoSetting()
		{
			if (CoreUpgradeText != null)
			{
				// The type is set before Setup so that the Refresh inside Setup uses the enhance
				// name form.
				CoreUpgradeText.Type = UCCoreText.Types.EnhanceName;
			}
			Setup(CoreName);
		}

		public override void AutoGetComponents()
		{
			CoreTypeIcon = GetComponentInChildren<UICoreTypeIcon>();
			CoreUpgradeText = GetComponentInChildren<UCCoreText>();
		}

		public void Setup(CoreNames coreName)
		{
			if (coreName == CoreNames.None)
			{
				return;
			}

			CoreName = coreName;
			CoreData coreData = JsonDataManager.FindCoreDataClone(coreName);

			if (CoreTypeIcon != null)
			{
				CoreTypeIcon.Setup(coreData.Type);
			}

			if (CoreUpgradeText != null)
			{
				CoreUpgradeText.SetName(coreData.Name);
				CoreUpgradeText.Refresh();
			}
		}
	}
}
