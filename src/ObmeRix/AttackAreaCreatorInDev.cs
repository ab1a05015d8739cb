/*
 * Runs the attack-area controllers found under this object on a timer. AutoGetComponents fills
 * three parallel lists from each child AttackAreaEntity, so index i in Entities, Hitmarks and
 * Controllers all belong to the same child. If UseAttackOnStart is set and the object is active in
 * the hierarchy, OnStart starts one coroutine. That coroutine waits AttackDelayTime, then
 * activates the controllers in list order with AttackInterval between them. A negative AttackCount
 * repeats the passes until release; otherwise it runs that many passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix
{
    public class AttackAreaCreatorInDev : XBehaviour
    {
        public List<AttackAreaEntity> Entities = new List<AttackAreaEntity>();
        public List<AttackEntityControllerInDev> Controllers = new List<AttackEntityControllerInDev>();
        public List<HitmarkNames> Hitmarks = new List<HitmarkNames>();

        public float AttackDelayTime = 1f;
        public float AttackInterval = 0.1f;
        /// <summary>
        /// Worked values: -1 repeats until release; 0 ends the coroutine right after the delay with
        /// no activation; 2 with three controllers gives six activations.
        /// </summary>
        [Range(-1, 10)]
        public int AttackCount = -1;


        public Transform GizmoPoint;
        public bool UseAttackOnStart;

        private float attackTime;

        public override void AutoGetComponents()
        {
            AttackAreaEntity[] attacks = GetComponentsInChildren<AttackAreaEntity>();

            Hitmarks.Clear();
            Entities.Clear();
            Controllers.Clear();

            for (int i = 0; i < attacks.Length; i++)
            {
                Hitmarks.Add(attacks[i].HitmarkName);
                Entities.Add(attacks[i]);
                // A child without a controller adds a null entry rather than being left out, so
                // the three lists keep matching indices; AcitavteController skips the null.
                Controllers.Add(attacks[i].GetComponent<AttackEntityControllerInDev>());
            }
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ActiveInHierarchy && UseAttackOnStart)
            {
                StartXCoroutine(ProcessAttack());
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // With a negative AttackCount the loop started in OnStart has no exit of its own, so
            // stopping coroutines here is what ends it.
            StopAllCoroutines();
        }

        private IEnumerator ProcessAttack()
        {
            if (AttackDelayTime > 0f)
            {
                yield return new WaitForSeconds(AttackDelayTime);
            }

            if (AttackCount < 0)
            {
                while (true)
                {
                    for (int i = 0; i < Controllers.Count; i++)
                    {
                        AcitavteController(i);

                        attackTime = Time.time;
                        // The wait follows every slot, including skipped ones, so with interval
                        // 0.1 and three controllers one pass lasts about 0.3 s.
                        if (AttackInterval > 0f)
                        {
                            yield return new WaitForSeconds(AttackInterval);
                        }
                    }

                    // An interval of zero or an empty list would let the endless loop spin without
                    // yielding and freeze the frame; this yield makes each pass take at least one
                    // frame.
                    if (AttackInterval <= 0f || Controllers.Count == 0)
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                for (int k = 0; k < AttackCount; k++)
                {
                    for (int i = 0; i < Controllers.Count; i++)
                    {
                        AcitavteController(i);

                        attackTime = Time.time;
                        if (AttackInterval > 0f)
                        {
                            yield return new WaitForSeconds(AttackInterval);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or inactive controller is skipped silently, but the caller still records the time
        /// and waits the interval for that slot.
        /// </summary>
        private void AcitavteController(int index)
        {
            if (Controllers[index] == null)
            {
                return;
            }

            if (!Controllers[index].ActiveInHierarchy)
            {
                return;
            }

            Controllers[index].Activate();
        }
    }
}
