/*
 * Entity that drives a boundary Animator. Activation fires its Spawn trigger and deactivation
 * fires Despawn, each only when the Animator is assigned. The other entity hooks are empty.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class BattleBoundaryAniamtor : XBehaviour, IEntity
    {
        public Animator Animator;

        public void OnLoadData()
        {
        }

        public void Activate()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Spawn");
            }
        }

        public void Deactivate()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Despawn");
            }
        }

        public void Apply()
        {
        }

        public void Execute()
        {
        }

        public void Release()
        {
        }
    }
}
