/*
 * Holds references to a revive icon's mask and icon images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class HUDPlayerReviveIcon : XBehaviour
    {
        public UCBaseImage Mask;
        public UCBaseImage Icon;
    }
}
