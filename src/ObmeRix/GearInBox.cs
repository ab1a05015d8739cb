/*
 * Thin wrapper for a gear shown inside a box. It passes the gear name to a child GearRenderer, and
 * spawn and purchase-success calls to a child GearAnimator. Each call does nothing when its target
 * is missing.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearInBox : XBehaviour
    {
        public GearAnimator Animator;

        public GearRenderer Renderer;

        public override void AutoSetting()
        {
            Animator = GetComponentInChildren<GearAnimator>();
            Renderer = GetComponentInChildren<GearRenderer>();
        }

        public void Setup(GearNames gearName)
        {
            if (Renderer != null)
            {
                Renderer.SetSprite(gearName);
            }
        }

        public void Spawn()
        {
            if (Animator != null)
            {
                Animator.AnimationSpawn();
            }
        }

        public void PurchaseSuccess()
        {
            if (Animator != null)
            {
                Animator.AnimationPurchaseSuccess();
            }
        }
    }
}
