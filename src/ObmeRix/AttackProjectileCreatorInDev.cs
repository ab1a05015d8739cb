/*
 * Runs projectile controllers on the same delay, interval and pass-count schedule as the area
 * creator. The difference is that each controller must also pass CheckMotion with this component's
 * Motion before it is activated. AutoGetComponents builds parallel lists from each child
 * AttackProjectileEntity. OnStart launches the firing coroutine only when UseFireOnStart is set
 * and the object is active. OnRelease stops every coroutine, which is the only way the endless
 * mode ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix
{
    public class AttackProjectileCreatorInDev : XBehaviour
    {
        public List<AttackProjectileEntity> Entities = new List<AttackProjectileEntity>();
        public List<AttackEntityControllerInDev> Controllers = new List<AttackEntityControllerInDev>();
        public List<HitmarkNames> Hitmarks = new List<HitmarkNames>();

        public float FireDelayTime = 1f;
        public float FireInterval = 0.1f;
        /// <summary>
        /// -1 repeats until release and 0 fires nothing; for example, 3 passes over two controllers
        /// makes six activation attempts.
        /// </summary>
        [Range(-1, 10)]
        public int FireCount = -1;


        public Transform GizmoPoint;
        /// <summary>
        /// None accepts any controller whose projectile has a motion type; any other value accepts
        /// only projectiles with exactly that motion.
        /// </summary>
        public ProjectileMotionTypes Motion;
        public bool UseFireOnStart;

        private float fireTime;

        public override void AutoGetComponents()
        {
            AttackProjectileEntity[] attacks = GetComponentsInChildren<AttackProjectileEntity>();

            Hitmarks.Clear();
            Entities.Clear();
            Controllers.Clear();

            for (int i = 0; i < attacks.Length; i++)
            {
                Hitmarks.Add(attacks[i].HitmarkName);
                Entities.Add(attacks[i]);
                // The null for a child without a controller is still added so indices line up with
                // Entities and Hitmarks; it is skipped at fire time.
                Controllers.Add(attacks[i].GetComponent<AttackEntityControllerInDev>());
            }
        }

        public override void AutoNaming()
        {
        }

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

            if (FireCount < 0)
            {
                while (true)
                {
                    for (int i = 0; i < Controllers.Count; i++)
                    {
                        AcitavteController(i);

                        fireTime = Time.time;
                        // The interval is waited even after a skipped slot, so four controllers at
                        // 0.1 s make each pass last about 0.4 s.
                        if (FireInterval > 0f)
                        {
                            yield return new WaitForSeconds(FireInterval);
                        }
                    }

                    // Guards the endless loop: with no controllers or a zero interval nothing
                    // inside yields, so this yield gives each pass at least one frame.
                    if (Controllers.Count == 0 || FireInterval <= 0f)
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                for (int k = 0; k < FireCount; k++)
                {
                    for (int i = 0; i < Controllers.Count; i++)
                    {
                        AcitavteController(i);

                        fireTime = Time.time;
                        if (FireInterval > 0f)
                        {
                            yield return new WaitForSeconds(FireInterval);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in this order so the projectile-data lookup inside CheckMotion happens
        /// only for non-null, active controllers.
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

            if (!Controllers[index].CheckMotion(Motion))
            {
                return;
            }

            Controllers[index].Activate();
        }
    }
}
