/*
 * Keeps one on-screen text per active battle mission, driven only by global events. Start and
 * update events create and spawn a text the first time a mission is seen. They then rewrite it
 * with no argument, one int or an int array. Success and failure events mark the text, schedule
 * its despawn after a one-second delay and drop it from the dictionary, so a later start for the
 * same mission spawns a fresh text. A success or failure for a mission with no text is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.UI {
    public class HUDMission : XBehaviour {

        /// <summary>
        /// Seconds a finished mission text stays on screen before it is despawned.
        /// </summary>
        private const float MISSION_DESPAWN_DELAY_TIME = 1.0f;

        /// <summary>
        /// One live text per mission. An entry is added by the first start or update event and
        /// removed by success or failure.
        /// </summary>
        public Dictionary<BattleMissions, UCMissionText> MissionTexts = new Dictionary<BattleMissions, UCMissionText>();


        /// <summary>
        /// Each registration here has a matching Unregister in UnregisterGlobalEvent. Keep both
        /// lists in step so that every handler is removed again.
        /// </summary>
        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();

            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_START, OnMissionStart);
            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_UPDATE, OnMissionUpdate);
            GlobalEvent<BattleMissions, int>.Register(GlobalEventType.UI_MISSION_UPDATE_WITH_ARGUMENT, OnMissionUpdate);
            GlobalEvent<BattleMissions, int[]>.Register(GlobalEventType.UI_MISSION_UPDATE_WITH_ARGUMENTS, OnMissionUpdate);
            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_SUCCESS, OnMissionSuccess);
            GlobalEvent<BattleMissions, int[]>.Register(GlobalEventType.UI_MISSION_SUCCESS_WITH_ARGUMENTS, OnMissionSuccess);
            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_FAILURE, OnMissionFailure);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();

            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_START, OnMissionStart);
            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_UPDATE, OnMissionUpdate);
            GlobalEvent<BattleMissions, int>.Unregister(GlobalEventType.UI_MISSION_UPDATE_WITH_ARGUMENT, OnMissionUpdate);
            GlobalEvent<BattleMissions, int[]>.Unregister(GlobalEventType.UI_MISSION_UPDATE_WITH_ARGUMENTS, OnMissionUpdate);
            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_SUCCESS, OnMissionSuccess);
            GlobalEvent<BattleMissions, int[]>.Unregister(GlobalEventType.UI_MISSION_SUCCESS_WITH_ARGUMENTS, OnMissionSuccess);
            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_FAILURE, OnMissionFailure);
        }

        /// <summary>
        /// Start and the plain update share the same create-if-missing logic, so an update that
        /// arrives before its start still creates the text.
        /// </summary>
        private void OnMissionStart(BattleMissions mission) {
            if (!MissionTexts.ContainsKey(mission)) {
                UCMissionText missionText = SpawnMissionText();
                MissionTexts.Add(mission, missionText);
                MissionTexts[mission].Spawn();
            }

            MissionTexts[mission].SetText(mission);
        }

        private void OnMissionUpdate(BattleMissions mission) {
            if (!MissionTexts.ContainsKey(mission)) {
                UCMissionText missionText = SpawnMissionText();
                MissionTexts.Add(mission, missionText);
                MissionTexts[mission].Spawn();
            }

            MissionTexts[mission].SetText(mission);
        }

        /// <summary>
        /// The overload is chosen by the event payload type. The single int or int array is passed
        /// straight to the matching SetText overload.
        /// </summary>
        private void OnMissionUpdate(BattleMissions mission, int argument) {
            if (!MissionTexts.ContainsKey(mission)) {
                UCMissionText missionText = SpawnMissionText();
                MissionTexts.Add(mission, missionText);
                MissionTexts[mission].Spawn();
            }

            MissionTexts[mission].SetText(mission, argument);
        }

        private void OnMissionUpdate(BattleMissions mission, int[] arguments) {
            if (!MissionTexts.ContainsKey(mission)) {
                UCMissionText missionText = SpawnMissionText();
                MissionTexts.Add(mission, missionText);
                MissionTexts[mission].Spawn();
            }

            MissionTexts[mission].SetText(mission, arguments);
        }

        private void OnMissionSuccess(BattleMissions mission) {
            if (MissionTexts.ContainsKey(mission)) {
                MissionTexts[mission].Success();
                // The despawn is scheduled before the entry is removed. The text object stays
                // visible for the delay, while the mission key is free at once for a new start.
                MissionTexts[mission].Despawn(MISSION_DESPAWN_DELAY_TIME);
                MissionTexts.Remove(mission);
            }
        }

        private void OnMissionSuccess(BattleMissions mission, int[] arguments) {
            if (MissionTexts.ContainsKey(mission)) {
                MissionTexts[mission].Success();
                // Writes the final argument values onto the text after it is marked as a success,
                // before it goes away.
                MissionTexts[mission].SetText(mission, arguments);
                MissionTexts[mission].Despawn(MISSION_DESPAWN_DELAY_TIME);
                MissionTexts.Remove(mission);
            }
        }

        /// <summary>
        /// Same as the plain success handler, but the text is marked as failed.
        /// </summary>
        private void OnMissionFailure(BattleMissions mission) {
            if (MissionTexts.ContainsKey(mission)) {
                MissionTexts[mission].Fail();
                MissionTexts[mission].Despawn(MISSION_DESPAWN_DELAY_TIME);
                MissionTexts.Remove(mission);
            }
        }

        private UCMissionText SpawnMissionText() {
            // Spawns the prefab under this transform so it lays out inside the mission HUD. It
            // then forces a local scale of 1 instead of whatever scale the spawn left.
            UCMissionText missionText = ResourcesManager.SpawnPrefab<UCMissionText>("UCMissionText", this.transform);
            missionText.transform.localScale = Vector3.one;
            return missionText;
        }
    }
}
