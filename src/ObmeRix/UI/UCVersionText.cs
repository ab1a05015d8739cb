/*
 * Shows the application version in Text with a "v" prefix once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UCVersionText : XBehaviour
    {
        public Text Text;

        protected override void OnStart()
        {
            base.OnStart();

            if (Text != null)
            {
                // For example, Application.version "1.2.0" shows as "v1.2.0".
                var versionText = string.Format("v{0}", Application.version);
                Text.text = versionText;
            }
        }
    }
}
