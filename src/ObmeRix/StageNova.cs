/*
 * Spawns its effect on activation and waits DelayTime plus the effect's duration. It then calls
 * SuicideAllMonster on the vital manager and destroys all projectiles.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class StageNova : XBehaviour
    {
        public GameObject PrefabFX;
        public float DelayTime;

        private XVisualEffect _spawnedFX;

        public void Activate()
        {
            SpawnVFX();

            float waitTime = CalculateWaitTime();
            // A total of zero or less runs in this same call. DelayTime 0.5 with a 1.5 second
            // effect waits 2 seconds.
            if (waitTime > 0.0f)
            {
                StartXCoroutine(ProcessWait(waitTime));
            }
            else
            {
                Execute();
            }
        }

        private void SpawnVFX()
        {
            if (PrefabFX != null)
            {
                _spawnedFX = ResourcesManager.SpawnVFX(PrefabFX, transform, false);
            }
        }

        private void DespawnVFX()
        {
            if (_spawnedFX != null)
            {
                _spawnedFX.ForceDespawn();
                _spawnedFX = null;
            }
        }

        private float CalculateWaitTime()
        {
            float waitTime = DelayTime;
            if (_spawnedFX != null)
            {
                waitTime += _spawnedFX.Duration;
            }
            return waitTime;
        }

        private IEnumerator ProcessWait(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            Execute();
        }

        private void Execute()
        {
            // Either manager may be absent, so each step runs only when its instance exists.
            if (VitalManager.Instance != null)
            {
                VitalManager.Instance.SuicideAllMonster();
            }
            if (ProjectileManager.Instance != null)
            {
                ProjectileManager.Instance.DestroyAll();
            }
        }
    }
}
