/*
 * Keeps one drone per owning character in step with drone selection events. OnSpawn adopts a drone
 * the CharacterManager already has, through CallMyDrone, and otherwise spawns one from the stored
 * current drone id. The select and deselect handlers then replace or remove MyDrone as the
 * selection changes, and every drone taken on, found or spawned, is given Owner.
 */
using UnityEngine;

namespace ObmeRix
{
    public class DroneSystem : XBehaviour
    {
        public Character Owner;

        public DroneCharacter MyDrone;

        public override void AutoGetComponents()
        {
            Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Owner may already be set by AutoGetComponents or in the Inspector, so the parent
            // search runs again only while it is still null.
            if (Owner == null)
            {
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_DRONE_SELECTED, OnDroneSelected);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_DRONE_DESELECTED, OnDroneDeselected);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_DRONE_SELECTED, OnDroneSelected);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_DRONE_DESELECTED, OnDroneDeselected);
        }

        // 함수 ========================

        public void OnSpawn()
        {
            Character character = CharacterManager.Instance.FindDrone();
            if (character != null)
            {
                CallMyDrone(character);
                return;
            }

            SpawnMyDrone();
        }

        public void OnDie() { }

        public void OnDespawn() { }

        public void CallMyDrone(Character character)
        {
            if (character is DroneCharacter droneCharacter)
            {
                MyDrone = droneCharacter;

                // The adopted drone's TID is added to the drone data only if missing, so calling
                // this again for the same drone adds no duplicate.
                if (!GameApp.data.drone.ContainsKey(MyDrone.TID))
                {
                    GameApp.data.drone.Add(MyDrone.TID);
                }

                MyDrone.SetOwner(Owner);
            }
        }

        protected void SpawnMyDrone()
        {
            // A CurrentDrone of 0 means no drone is wanted, so nothing is spawned and MyDrone
            // keeps its old value.
            if (GameApp.data.drone.CurrentDrone == 0)
            {
                return;
            }

            // The stored id is cast to a CharacterNames value, and that enum's name is used as the
            // prefab name.
            var characterName = BitConvert.IntToEnum32<CharacterNames>((int)GameApp.data.drone.CurrentDrone);
            var prefabName = characterName.ToString();
            if (!string.IsNullOrEmpty(prefabName))
            {
                MyDrone = ResourcesManager.SpawnPrefab<DroneCharacter>(prefabName, transform.position);
                MyDrone.SetOwner(Owner);
            }
        }

        // 이벤트 ========================

        protected void OnDroneSelected(int tid)
        {
            if (MyDrone != null)
            {
                // A drone whose TID already equals the selected tid is kept. Otherwise it is
                // despawned and replaced from CurrentDrone rather than from tid, so CurrentDrone
                // must already hold the new choice when this event arrives.
                if (MyDrone.TID != tid)
                {
                    MyDrone.Despawn();
                    SpawnMyDrone();
                }
            }
            else
            {
                SpawnMyDrone();
            }
        }

        protected void OnDroneDeselected(int tid)
        {
            if (MyDrone == null)
            {
                return;
            }

            // Only the drone matching the deselected tid is removed; clearing MyDrone lets a later
            // selection spawn a fresh one.
            if (MyDrone.TID == tid)
            {
                MyDrone.Despawn();
                MyDrone = null;
            }
        }
    }
}
