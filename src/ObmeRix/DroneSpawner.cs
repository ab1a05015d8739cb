/*
 * Spawns one drone character at this position after an optional delay and registers or selects it
 * in the game's drone data. StartSpawn waits SpawnDelayTime unless it is about zero, then spawns
 * only when no drone is held. AddDrone, SelectDrone and SetOwnerAsPlayer act on the held drone and
 * do nothing before a spawn has succeeded.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class DroneSpawner : XBehaviour, ICharacterSpawner
    {
        public CharacterNames droneName;

        public float SpawnDelayTime;

        #region Members

        private Character spawnedCharacter;
        public Character SpawnedCharacter => spawnedCharacter;

        #endregion Members

        /// <summary>
        /// The only condition is that no drone is held. Nothing in this class sets the reference
        /// back to null after a successful spawn, so later calls do nothing.
        /// </summary>
        public bool TrySpawn()
        {
            if (spawnedCharacter == null)
            {
                return true;
            }

            return false;
        }

        public void StartSpawn()
        {
            StartXCoroutine(ProcessSpawn(SpawnDelayTime));
        }

        private IEnumerator ProcessSpawn(float delayTime)
        {
            if (!Mathf.Approximately(0.0f, delayTime))
            {
                yield return new WaitForSeconds(delayTime);
            }

            if (TrySpawn())
            {
                DoSpawn();
            }
        }

        public void DoSpawn()
        {
            string spawnName = droneName.ToString();
            if (string.IsNullOrEmpty(spawnName))
            {
                Log.Error("드론를 스폰할 수 없습니다. 프리펩 이름이 설정되지 않았습니다. {0}",
                    LogStringEx.ToLogString(droneName));
                return;
            }

            spawnedCharacter = ResourcesManager.SpawnPrefab<Character>(spawnName, position);
            if (spawnedCharacter == null)
            {
                Log.Error("드론를 스폰할 수 없습니다. 프리펩을 찾을 수 없습니다. {0}",
                    LogStringEx.ToLogString(droneName));
                return;
            }

            // A positive x scale on the spawner makes the drone face right.
            bool isFacingRight = GetSpawnFacingRight();
            spawnedCharacter.ForceSetFlip(isFacingRight);
        }

        private bool GetSpawnFacingRight()
        {
            return localScale.x > 0.0f;
        }

        public void AddDrone()
        {
            if (spawnedCharacter == null)
            {
                return;
            }

            // Adds the drone's TID only when it is absent, so repeated calls do not add it twice.
            if (!GameApp.data.drone.ContainsKey(spawnedCharacter.TID))
            {
                GameApp.data.drone.Add(spawnedCharacter.TID);
            }
        }

        public void SelectDrone()
        {
            if (spawnedCharacter != null)
            {
                // Selection requires the TID to be present already, so AddDrone has to run first
                // for a new drone.
                if (GameApp.data.drone.ContainsKey(spawnedCharacter.TID))
                {
                    GameApp.data.drone.Select(spawnedCharacter.TID);
                }
            }
        }

        public void SetOwnerAsPlayer()
        {
            if (SpawnedCharacter != null)
            {
                SpawnedCharacter.SetPlayerAsOwner();
            }
        }
    }
}
