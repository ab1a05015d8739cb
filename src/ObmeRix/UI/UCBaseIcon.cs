/*
 * Groups the optional image layers of an icon and toggles the main and grey layers. A call for a
 * layer that is not assigned does nothing.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCBaseIcon : XBehaviour
    {
        public UCBaseImage Background;
        public UCBaseImage Icon;
        public UCBaseImage LockIcon;
        public UCBaseImage GreyIcon;
        /// <summary>
        /// Background, LockIcon and Cover are only held here. Subclasses or callers toggle them.
        /// </summary>
        public UCBaseImage Cover;

        public void SetActiveIcon(bool value)
        {
            if (Icon != null)
            {
                Icon.SetActive(value);
            }
        }

        public void SetActiveGreyIcon(bool value)
        {
            if (GreyIcon != null)
            {
                GreyIcon.SetActive(value);
            }
        }
    }
}
