/*
 * Draws a debug window with Unity's GUILayout that lists every drone or every drone weapon in the
 * data tables. For each entry it lets the developer add, upgrade, select or deselect that entry on
 * the player data in GameApp.data. A button at the top switches between the two lists. Each list
 * is fetched once as a clone from JsonDataManager the first time it is drawn and is then kept in a
 * field. isChanged is cleared at the start of every ShowWindow call and set by any button that
 * changes player data during that call.
 */
using UnityEngine;

namespace ObmeRix.Develop {

    //====== 드론 ======

    public class DevelopDroneGUI : XDevelopGUI {
        /// <summary>
        /// Cached clone of all drone table rows. It is filled only when null, on the first draw of
        /// the drone list, and is never reloaded, so later table changes are not shown.
        /// </summary>
        private Data.DroneData[] droneDatas;
        private Data.WeaponData[] droneWeaponDatas;
        /// <summary>
        /// Chooses which list is drawn: false shows drones and true shows drone weapons. Only the
        /// toggle button at the top of the window changes it.
        /// </summary>
        private bool showWeapon = false;
        protected override DevelopGUINames Name { get { return DevelopGUINames.Drone; } }

        protected override void ShowWindow(int windowID) {
            base.ShowWindow(windowID);

            // Cleared on every draw, so it is true only when a button pressed in this call changed
            // player data.
            isChanged = false;

            GUILayout.BeginHorizontal();
            {
                // Only the button for the other list is drawn. The list branch below reads
                // showWeapon after this button, so a click switches the list within the same call.
                if (showWeapon == true) {
                    if (GUILayout.Button("Show Drones", GUILayout.Width(buttonWidth))) {
                        showWeapon = false;
                    }
                }
                else {
                    if (GUILayout.Button("Show Weapons", GUILayout.Width(buttonWidth))) {
                        showWeapon = true;
                    }
                }
            }
            GUILayout.EndHorizontal();

            // The arguments never force a horizontal bar and always show a vertical bar. The
            // returned position is stored back so the scroll offset carries over between draws.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);

            if (showWeapon == false) {
                // A null field means the list has not been fetched yet. If the fetch itself
                // returns null, it is retried on every draw and nothing is listed.
                if (droneDatas == null) {
                    droneDatas = Data.JsonDataManager.GetAllDroneDataClone();
                }

                // A null or empty array leaves the scroll view blank.
                if (droneDatas != null && 1 <= droneDatas.Length) {
                    for (int i = 0; i < droneDatas.Length; i++) {
                        var name = StringGetter.GetDroneName(droneDatas[i].TID);
                        var desc = StringGetter.GetDroneDesc(droneDatas[i].TID, 1);
                        // An owned drone gets a level label plus upgrade and select controls. An
                        // unowned drone gets only an Add button, and its description is drawn in
                        // italics.
                        if (GameApp.data.drone.ContainsKey(droneDatas[i].TID) == true) {
                            GUILayout.BeginHorizontal();
                            {
                                var drone = GameApp.data.drone.Find(droneDatas[i].TID);

                                GUILayout.Label(string.Format("<b>{0}</b>, <color=yellow>Lv.{1}</color>", name, drone.Level));

                                // Upgrade is offered only while the level is below the table's
                                // MaxLevel. For example, with MaxLevel 5, Lv.4 shows the button
                                // and Lv.5 hides it.
                                if (droneDatas[i].MaxLevel > drone.Level) {
                                    if (GUILayout.Button("Upgrade", GUILayout.Width(buttonWidth))) {
                                        GameApp.data.drone.Upgrade(droneDatas[i].TID);
                                        isChanged = true;
                                    }
                                }
                                // The drone whose TID equals CurrentDrone shows Deselect, and
                                // every other owned drone shows Select.
                                if (droneDatas[i].TID == GameApp.data.drone.CurrentDrone) {
                                    if (GUILayout.Button("Deselect", GUILayout.Width(buttonWidth))) {
                                        GameApp.data.drone.Deselect(droneDatas[i].TID);
                                        isChanged = true;
                                    }
                                }
                                else {
                                    if (GUILayout.Button("Select", GUILayout.Width(buttonWidth))) {
                                        GameApp.data.drone.Select(droneDatas[i].TID);
                                        isChanged = true;
                                    }
                                }
                            }
                            GUILayout.EndHorizontal();

                            GUILayout.Label(string.Format(": <color=silver>{0}</color>", desc));
                        }
                        else {
                            GUILayout.BeginHorizontal();
                            {
                                GUILayout.Label(string.Format("<b>{0}</b>", name));
                                if (GUILayout.Button("Add", GUILayout.Width(buttonWidth))) {
                                    GameApp.data.drone.Add(droneDatas[i].TID);
                                    isChanged = true;
                                }
                            }
                            GUILayout.EndHorizontal();

                            GUILayout.Label(string.Format(": <color=silver><i>{0}</i></color>", desc));
                        }
                    }
                }
            }
            else {
                // Uses the same lazy fetch as the drone list, kept in its own field.
                if (droneWeaponDatas == null) {
                    droneWeaponDatas = Data.JsonDataManager.GetAllDroneWeaponDataClone();
                }

                if (droneWeaponDatas != null && 1 <= droneWeaponDatas.Length) {
                    for (int i = 0; i < droneWeaponDatas.Length; i++) {
                        var name = StringGetter.GetWeaponName(droneWeaponDatas[i].TID);
                        var desc = StringGetter.GetWeaponDesc(droneWeaponDatas[i].TID);
                        if (GameApp.data.droneWeapon.ContainsKey(droneWeaponDatas[i].TID) == true) {
                            GUILayout.BeginHorizontal();
                            {
                                var drone = GameApp.data.droneWeapon.Find(droneWeaponDatas[i].TID);

                                GUILayout.Label(string.Format("<b>{0}</b>, <color=yellow>Lv.{1}</color>", name, drone.Level));

                                // Unlike the drone branch, this branch has no level comparison, so
                                // every owned weapon shows the Upgrade button.
                                if (GUILayout.Button("Upgrade", GUILayout.Width(buttonWidth))) {
                                    GameApp.data.droneWeapon.Upgrade(droneWeaponDatas[i].TID);
                                    isChanged = true;
                                }

                                // The weapon whose TID equals droneWeapon.Current shows Deselect,
                                // and every other owned weapon shows Select.
                                if (droneWeaponDatas[i].TID == GameApp.data.droneWeapon.Current) {
                                    if (GUILayout.Button("Deselect", GUILayout.Width(buttonWidth))) {
                                        GameApp.data.droneWeapon.Deselect(droneWeaponDatas[i].TID);
                                        isChanged = true;
                                    }
                                }
                                else {
                                    if (GUILayout.Button("Select", GUILayout.Width(buttonWidth))) {
                                        GameApp.data.droneWeapon.Select(droneWeaponDatas[i].TID);
                                        isChanged = true;
                                    }
                                }
                            }
                            GUILayout.EndHorizontal();

                            GUILayout.Label(string.Format(": <color=silver>{0}</color>", desc));
                        }
                        else {
                            GUILayout.BeginHorizontal();
                            {
                                GUILayout.Label(string.Format("<b>{0}</b>", name));
                                if (GUILayout.Button("Add", GUILayout.Width(buttonWidth))) {
                                    GameApp.data.droneWeapon.Add(droneWeaponDatas[i].TID);
                                    isChanged = true;
                                }
                            }
                            GUILayout.EndHorizontal();

                            GUILayout.Label(string.Format(": <color=silver><i>{0}</i></color>", desc));
                        }
                    }
                }
            }

            // Closes the scroll view opened above. Both list branches end here, so Begin and End
            // stay paired on every path.
            GUILayout.EndScrollView();
        }
    }

}
