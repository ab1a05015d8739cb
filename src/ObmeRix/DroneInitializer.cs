/*
 * On start, applies up to four drone operations to the shared drone data, chosen by inspector
 * flags. They run in a fixed order: add, select, remove, then clear. Because clear runs last,
 * enabling it together with other flags empties the drone data after the earlier steps have run.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
    public class DroneInitializer : XBehaviour
    {
        public CharacterNames DroneName;
        public bool SetDroneOnStart;
        public bool AddDroneOnStart;
        public bool RemoveDroneOnStart;
        public bool ClearDronesOnStart;

        protected override void OnStart()
        {
            base.OnStart();

            if (AddDroneOnStart)
            {
                AddDrone();
            }

            if (SetDroneOnStart)
            {
                SetDrone();
            }

            if (RemoveDroneOnStart)
            {
                RemoveDrone();
            }

            if (ClearDronesOnStart)
            {
                ClearDrones();
            }
        }

        private void SetDrone()
        {
            // None is skipped here and in AddDrone and RemoveDrone, so an unset DroneName turns
            // those three steps into no-ops.
            if (DroneName != CharacterNames.None)
            {
                GameApp.data.drone.Select(DroneName);
            }
        }

        private void AddDrone()
        {
            if (DroneName != CharacterNames.None)
            {
                GameApp.data.drone.Add(DroneName);
            }
        }

        private void RemoveDrone()
        {
            if (DroneName != CharacterNames.None)
            {
                GameApp.data.drone.Remove(DroneName);
            }
        }

        private void ClearDrones()
        {
            GameApp.data.drone.Clear();
        }
    }
} // ObmeRix
