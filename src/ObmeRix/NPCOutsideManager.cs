/*
 * Chooses which outdoor NPC appears at this spot and spawns it. On start the chosen name is read
 * from GamePrefs, or picked at random among Candidates whose TrySpawn passes and then saved. The
 * matching candidate prefab is instantiated under this transform if its TrySpawn still passes. Any
 * stage move deletes the saved name and asks the spawned NPC to delete its own prefs, so the next
 * stage rolls a fresh NPC and deal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 필드에 존재하는 NPC를 관리함
    /// </summary>
    public class NPCOutsideManager : XBehaviour
    {
        private const string kGamePrefKey = "OutsideNPC";

        /// <summary>
        /// The name of the chosen NPC; it is None when no candidate could spawn.
        /// </summary>
        public NpcNames NPCName;
        public NPC[] Candidates;

        /// <summary>
        /// The instance created from the chosen prefab; it is kept so its prefs can be cleared on a
        /// stage change.
        /// </summary>
        private NPC _spawnedNPC;

        protected override void OnStart()
        {
            base.OnStart();
            LoadOutsideNPC();
            SpawnOutsideNPC();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMoveStage);
            // The custom-stage event carries an int, so it needs the int overload of OnMoveStage.
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveStage);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMoveStage);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveStage);
        }

        private void OnMoveStage()
        {
            UnregisterGamePref();
        }

        private void OnMoveStage(int stageTID)
        {
            UnregisterGamePref();
        }

        private void SpawnOutsideNPC()
        {
            // Only the first candidate with the matching name that passes TrySpawn is
            // instantiated. When NPCName is None and no candidate has that name, nothing spawns.
            for (int i = 0; i < Candidates.Length; i++)
            {
                if (Candidates[i].Name == NPCName)
                {
                    if (Candidates[i].TrySpawn())
                    {
                        _spawnedNPC = ResourcesManager.Instantiate<NPC>(Candidates[i].gameObject, transform, true);
                        if (_spawnedNPC != null)
                        {
                            // The NPC is placed at the manager's origin before Spawn is called.
                            _spawnedNPC.localPosition = Vector3.zero;
                            _spawnedNPC.Spawn();
                        }

                        break;
                    }
                }
            }
        }

        private void LoadOutsideNPC()
        {
            if (GamePrefs.HasKey(kGamePrefKey))
            {
                int typeToInt = GamePrefs.GetInt(kGamePrefKey, 0);
                NPCName = typeToInt.IntToEnum32<NpcNames>();
            }
            else
            {
                NPCName = PickNPCName();
                RegisterGamePref();
            }
        }

        private NpcNames PickNPCName()
        {
            List<NpcNames> candidates = new List<NpcNames>();

            for (int i = 0; i < Candidates.Length; i++)
            {
                if (Candidates[i].TrySpawn())
                {
                    candidates.Add(Candidates[i].Name);
                }
            }

            if (candidates.Count > 0)
            {
                // Every eligible candidate has an equal chance.
                return candidates[RandomEx.Range(0, candidates.Count)];
            }

            return NpcNames.None;
        }

        private void RegisterGamePref()
        {
            // None is not saved, so the next start picks again instead of loading an empty choice.
            if (NPCName != NpcNames.None)
            {
                GamePrefs.SetInt(kGamePrefKey, NPCName.Enum32ToInt());
                GamePrefs.AddLocalKey(kGamePrefKey);
            }
        }

        private void UnregisterGamePref()
        {
            // The NPC's own keys are cleared too, so both the choice of NPC and its deal reset.
            GamePrefs.Delete(kGamePrefKey);
            if (_spawnedNPC != null)
            {
                _spawnedNPC.UnregisterGamePref();
            }
        }
    }
}
