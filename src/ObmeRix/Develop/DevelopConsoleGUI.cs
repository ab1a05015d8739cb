/*
 * Captures every message Unity's logging reports while the component is enabled and draws it in a
 * draggable window, coloured by severity, with controls to clear the list and hide consecutive
 * repeats. OnEnable and OnDisable attach and detach HandleLog, which appends to the shared entries
 * list that ShowConsole reads each time the window is drawn. ShowWindow lays out, in order, the
 * message list, the clear/collapse row, a collapsible panel of per-category switches on the log
 * setting asset, and a row of log-level buttons. Every GUILayout Begin call is paired with its End
 * call inside the same draw pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopConsoleGUI : XDevelopGUI
    {
        public static readonly Version version = new Version(1, 0);

        /// <summary>
        /// Immutable record of one log callback; the type picks the label colour, and the stack
        /// trace is kept alongside the text.
        /// </summary>
        private struct ConsoleMessage
        {
            public readonly string message;
            public readonly string stackTrace;
            public readonly LogType type;

            public ConsoleMessage(string message, string stackTrace, LogType type)
            {
                this.message = message;
                this.stackTrace = stackTrace;
                this.type = type;
            }
        }

        /// <summary>
        /// Scroll offset of the inner message list, separate from the inherited scrollPosition used
        /// by the outer window scroll, so the two views scroll independently.
        /// </summary>
        private Vector2 scrollPos;

        /// <summary>
        /// Grows by one per received message and is emptied only by the Clear button, so it holds
        /// every message since the component was enabled or last cleared.
        /// </summary>
        private List<ConsoleMessage> entries = new List<ConsoleMessage>();

        private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");

        private GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

        /// <summary>
        /// When set, ShowConsole skips an entry whose text equals the entry right before it.
        /// </summary>
        private bool collapse;

        /// <summary>
        /// Starts true, so the log-category panel is open the first time the window is drawn.
        /// </summary>
        private bool showLogSetting = true;

        private int infoIndex;

        protected override DevelopGUINames Name
        {
            get { return DevelopGUINames.Console; }
        }

        /// <summary>
        /// Each enable adds one handler that the matching disable removes, so a disabled component
        /// receives no log callbacks and re-enabling does not subscribe twice.
        /// </summary>
        private void OnEnable()
        {
            Application.logMessageReceived += HandleLog;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);

            // Outer scroll view around the whole window; it is closed by the EndScrollView below
            // only after every nested group has been closed.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);

            ShowConsole();
            ShowConsoleSetting();

            // The branch is chosen before the button is drawn, so flipping showLogSetting from the
            // button's callback opens or closes the panel on a later draw.
            if (showLogSetting)
            {
                Button("로그 설정 닫기", () => { showLogSetting = false; });

                GUILayout.BeginVertical("Box");
                {
                    ShowLogToggles();
                }
                GUILayout.EndVertical();
            }
            else
            {
                Button("로그 설정 열기", () => { showLogSetting = true; });
            }

            ShowLogLevel();

            GUILayout.EndScrollView();

            // The drag handle is the top 20 pixels of the window, and the 10000 width covers any
            // window width. Calling it after the other controls lets those controls take their
            // clicks first.
            GUI.DragWindow(new Rect(0, 0, 10000, 20));
        }

        /// <summary>
        /// Invoked through Application.logMessageReceived for each message; it only records the
        /// message in arrival order, and drawing happens later in ShowConsole.
        /// </summary>
        private void HandleLog(string message, string stackTrace, LogType type)
        {
            ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type);
            entries.Add(entry);
        }

        private void ShowConsole()
        {
            GUILayout.BeginVertical("Box");
            scrollPos = GUILayout.BeginScrollView(scrollPos);

            // Example with collapse on and messages A, A, B, A: the second A matches its
            // predecessor and is skipped, so A, B, A are shown; only adjacent duplicates collapse.
            for (int i = 0; i < entries.Count; ++i)
            {
                ConsoleMessage log = entries[i];
                if (collapse && i > 0 && log.message == entries[i - 1].message)
                {
                } else
                {
                    // Errors and exceptions draw red, warnings yellow, and every other type white;
                    // GUI.contentColor is global state, so it is set for each shown entry.
                    switch (log.type)
                    {
                        case LogType.Error:
                        case LogType.Exception:
                            GUI.contentColor = Color.red;
                            break;

                        case LogType.Warning:
                            GUI.contentColor = Color.yellow;
                            break;

                        default:
                            GUI.contentColor = Color.white;
                            break;
                    }
                    GUILayout.Label(log.message);
                }
            }
            // Resets the global content colour so controls drawn after the list are not tinted by
            // the last entry's colour.
            GUI.contentColor = Color.white;

            GUILayout.EndScrollView();
            GUILayout.EndVertical();
        }

        private void ShowConsoleSetting()
        {
            GUILayout.BeginHorizontal();

            // GUILayout.Button returns true only for the event in which it is clicked, so the list
            // is cleared once per click.
            if (GUILayout.Button(clearLabel, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                entries.Clear();
            }

            // Toggle returns the new state on each draw; assigning it back is what keeps the
            // user's choice.
            collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
            GUILayout.EndHorizontal();
        }

        private void ShowLogToggles()
        {
            GUILayout.Label("<b>Set Log Setting</b>");

            // Without a log setting asset only the heading is drawn and no switches appear.
            if (Data.AssetManager.GetLogSettingAsset() != null)
            {
                // Each Toggle below reads the asset's current flag and writes the returned value
                // straight back, so a click changes the asset itself; rows hold four categories
                // each.
                LogSettingAsset asset = Data.AssetManager.GetLogSettingAsset();

                GUILayout.BeginHorizontal();
                {
                    // Bulk on/off actions are passed as callbacks and act on the asset directly
                    // rather than through the per-category toggles.
                    Button("Switch On All.", asset.SwitchOnAll);
                    Button("Switch Off All.", asset.SwitchOffAll);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Achievement = Toggle(asset.Achievement, "Achievement (도전과제)");
                    asset.Animator = Toggle(asset.Animator, "Animator (애니메이션)");
                    asset.Attack = Toggle(asset.Attack, "Attack (캐릭터 공격)");
                    asset.Audio = Toggle(asset.Audio, "Audio (오디오)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Barrier = Toggle(asset.Barrier, "Barrier (보호막)");
                    asset.Battle = Toggle(asset.Battle, "Battle (전투)");
                    asset.Buff = Toggle(asset.Buff, "Buff (버프)");
                    asset.Camera = Toggle(asset.Camera, "Camera (카메라)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Character = Toggle(asset.Character, "Character (캐릭터)");
                    asset.Charge = Toggle(asset.Charge, "Charge (차징)");
                    asset.Cooldown = Toggle(asset.Cooldown, "Cooldown (재사용 대기시간)");
                    asset.Core = Toggle(asset.Core, "Core (코어)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Cooking = Toggle(asset.Cooking, "Cooking (요리)");
                    asset.Damage = Toggle(asset.Damage, "Damage (피해량)");
                    asset.Danger = Toggle(asset.Danger, "Danger (위험수준)");
                    asset.Detect = Toggle(asset.Detect, "Detect (탐지)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Drone = Toggle(asset.Drone, "Drone (드론)");
                    asset.DropObject = Toggle(asset.DropObject, "DropObject (드랍 오브젝트)");
                    asset.Difficulty = Toggle(asset.Difficulty, "Difficulty (난이도)");
                    asset.Effect = Toggle(asset.Effect, "Effect (이펙트)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Gacha = Toggle(asset.Gacha, "Gacha (가챠)");
                    asset.GameData = Toggle(asset.GameData, "GameData (게임 데이터)");
                    asset.Gear = Toggle(asset.Gear, "Gear (기어)");
                    asset.Input = Toggle(asset.Input, "Input (입력)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.MapObject = Toggle(asset.MapObject, "MapObject (맵 오브젝트)");
                    asset.NPC = Toggle(asset.NPC, "NPC");
                    asset.Passive = Toggle(asset.Passive, "Passive (패시브)");
                    asset.Pattern = Toggle(asset.Pattern, "Pattern (패턴)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Physics = Toggle(asset.Physics, "Physics (물리)");
                    asset.Projectile = Toggle(asset.Projectile, "Projectile (발사체)");
                    asset.Renderer = Toggle(asset.Renderer, "Renderer (랜더러)");
                    asset.Reload = Toggle(asset.Reload, "Reload (장전)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Reward = Toggle(asset.Reward, "Reward (보상)");
                    asset.Section = Toggle(asset.Section, "Section (스테이지 영역)");
                    asset.Stack = Toggle(asset.Stack, "Stack (스택)");
                    asset.Stage = Toggle(asset.Stage, "Stage (스테이지)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Stat = Toggle(asset.Stat, "Stat (스탯)");
                    asset.String = Toggle(asset.String, "String (스트링)");
                    asset.Talk = Toggle(asset.Talk, "Talk (대화)");
                    asset.Time = Toggle(asset.Time, "Time (시간)");
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    asset.Trait = Toggle(asset.Trait, "Trait (캐릭터 특성)");
                    asset.Tutorial = Toggle(asset.Tutorial, "Tutorial (튜토리얼 )");
                    asset.Vital = Toggle(asset.Vital, "Vital (바이탈)");
                    asset.Weapon = Toggle(asset.Weapon, "Weapon (무기)");
                }
                GUILayout.EndHorizontal();
            }
        }

        private void ShowLogLevel()
        {
            // Each button calls one Log level setter when clicked; the window itself does not
            // display which level is active.
            GUILayout.Label("<b>Set Log Level</b>");
            GUILayout.BeginHorizontal();
            {
                if (GUILayout.Button("Error", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    Log.SetLogLevelError();
                }
                if (GUILayout.Button("Warning", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    Log.SetLogLevelWarning();
                }
                if (GUILayout.Button("Info", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    Log.SetLogLevelInfo();
                }
                if (GUILayout.Button("Progress", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    Log.SetLogLevelProgress();
                }
                if (GUILayout.Button("Off", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                {
                    Log.SetLogLevelOff();
                }
            }
            GUILayout.EndHorizontal();
        }
    }
}
