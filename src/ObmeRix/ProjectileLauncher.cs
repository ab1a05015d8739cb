/*
 * Fires an AttackEntity found in or added under this map object. It fires from the operate
 * animation event or, when UseAutoAttackEveryInterval is on, from a coroutine started in OnStart.
 * The coroutine waits AttackDelayTime once, then fires after each AttackIntervalTime wait while
 * the object stays active in the hierarchy. For example, a delay of 1 and an interval of 2 fires
 * at about 3, 5 and 7 seconds.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class ProjectileLauncher : MapObject
    {
        public AttackEntity Attack;
        public bool UseAutoAttackEveryInterval;
        public float AttackDelayTime;
        public float AttackIntervalTime;

        //----------------------------------------------------------------------------------------------------------------------

        public override void AutoGetComponents()
        {
            Attack = GetComponentInChildren<AttackEntity>();
        }

        public override void AutoAddComponents()
        {
            if (Attack == null)
            {
                // Creates a child named "AttackEntity" only when Attack is still null, so repeated
                // runs do not add a second one.
                GameObject pointGo = GameObjectEx.CreateGameObject("AttackEntity", transform);
                Attack = pointGo.AddComponent<AttackEntity>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (Attack != null)
            {
                Attack.Initialize();
            }

            if (UseAutoAttackEveryInterval)
            {
                StartXCoroutine(ProcessAutoAttack());
            }
        }

        public override void OnAnimationOperateEvent()
        {
            base.OnAnimationOperateEvent();

            ActivateAttack();
        }

        //----------------------------------------------------------------------------------------------------------------------

        private void ActivateAttack()
        {
            if (Attack != null)
            {
                Attack.Activate();
            }
        }

        private IEnumerator
            ProcessAutoAttack()
        {
            // 초기 지연
            if (AttackDelayTime > 0f)
            {
                yield return new WaitForSeconds(AttackDelayTime);
            }

            // Wait for the attack interval between each attack
            WaitForSeconds wait =
                new WaitForSeconds(AttackIntervalTime);

            // Checked before each wait, so the attack that follows a wait still fires.
            while (ActiveInHierarchy)
            {
                yield return wait;

                ActivateAttack();
            }
        }
    }
}
