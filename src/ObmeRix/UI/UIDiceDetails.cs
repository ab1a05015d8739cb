/*
 * Shows two gear descriptions, the first TID and level pair in BuffText and the second in
 * DebuffText, skipping any text that is unassigned. AutoGetComponents looks nothing up, so both
 * texts must be set in the inspector.
 */
using Lean.Pool;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UIDiceDetails : XBehaviour, IPoolable
    {
        public UCBaseText BuffText;
        public UCBaseText DebuffText;

        public override void AutoGetComponents()
        {
        }

        public void Setup(int gearTID, int gearLevel, int gearTID2, int gearLevel2)
        {
            if (BuffText != null)
            {
                BuffText.SetText(StringGetter.GetGearDesc(gearTID, gearLevel));
            }

            if (DebuffText != null)
            {
                DebuffText.SetText(StringGetter.GetGearDesc(gearTID2, gearLevel2));
            }
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }
    }
}
