/*
 * Fires spawn controllers for a fixed number of passes after a delay, started from OnStart when
 * UseFireOnStart is set and the object is active. Controllers is used as assigned on the
 * component, since this class never fills it. Release stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix
{
    public class AttackSpawnCreatorInDev : XBehaviour
    {
        public List<AttackSpawnEntity> Entities = new List<AttackSpawnEntity>();
        public List<AttackEntityControllerInDev> Controllers = new List<AttackEntityControllerInDev>();
        public List<HitmarkNames> Hitmarks = new List<HitmarkNames>();

        public float FireDelayTime = 1f;
        public float FireInterval = 0.1f;
        /// <summary>
        /// The range starts at 1, so there is no endless mode here; a finite pass count means a
        /// zero interval cannot lock the frame.
        /// </summary>
        [Range(1, 10)]
        public int FireCount = 1;

        public bool UseFireOnStart;

        protected override void OnStart()
        {
            base.OnStart();

            if (ActiveInHierarchy && UseFireOnStart)
            {
                StartXCoroutine(ProcessFire());
            }
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            StopAllCoroutines();
        }

        private IEnumerator ProcessFire()
        {
            if (FireDelayTime > 0f)
            {
                yield return new WaitForSeconds(FireDelayTime);
            }

            for (int k = 0; k < FireCount; k++)
            {
                for (int i = 0; i < Controllers.Count; i++)
                {
                    // Null or inactive controllers are skipped with continue, before the wait, so
                    // unlike the other creators a skipped slot costs no FireInterval delay.
                    if (Controllers[i] == null)
                    {
                        continue;
                    }

                    if (!Controllers[i].ActiveInHierarchy)
                    {
                        continue;
                    }

                    Controllers[i].Activate();
                    if (FireInterval > 0f)
                    {
                        yield return new WaitForSeconds(FireInterval);
                    }
                }
            }
        }
    }
}
