/*
 * Draws a developer panel for stage control, with three tabs: stage travel, risk level and
 * difficulty. Initialize caches the StageNames values and the risk-trait names and descriptions,
 * restores the saved trait choice from GamePrefs, and builds stageNames. OnSwitch rebuilds
 * stageNames so the current-stage marker stays up to date. Controls either send GlobalEvent
 * commands or call GameApp.data.stage, and most of them set isChanged afterwards.
 */
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopStageGUI : XDevelopGUI
    {
        /// <summary>
        /// stageCandidates and stageNames are parallel: index i in one describes the same stage as
        /// index i in the other. Index 0 is skipped by every loop over them.
        /// </summary>
        private StageNames[] stageCandidates;

        /// <summary> 스테이지 이름 리스트 </summary>
        private string[] stageNames;
        private string[] riskTraitNames;
        private string[] riskTraitDescs;
        private int menuTID;
        /// <summary>
        /// Scratch field written by the loops in RefreshStageNameString and ShowCustomStage. It
        /// also feeds the event sent by a stage button.
        /// </summary>
        private int stageTID;
        /// <summary>
        /// showCount and chapterTID are row-layout counters, reset at the start of each
        /// ShowCustomStage call.
        /// </summary>
        private int showCount;
        private int chapterTID;
        string stageNameString;
        private int riskTraitTID;

        protected override DevelopGUINames Name => DevelopGUINames.Stage;

        protected override void Initialize()
        {
            base.Initialize();

            stageCandidates = EnumEx.GetValues<StageNames>();
            RiskTraitNames[] riskTraits = EnumEx.GetValues<RiskTraitNames>();
            if (riskTraits != null)
            {
                riskTraitNames = new string[riskTraits.Length];
                riskTraitDescs = new string[riskTraits.Length];

                // Slot 0 gets a fixed label and the loop starts at 1, so the first RiskTraitNames
                // value stands for no trait. A riskTraitTID of 0 means nothing is selected, and
                // RiskLevelUpWithRiskTriat ignores it. The enum needs at least one value for slot
                // 0 to exist.
                riskTraitNames[0] = "없음";
                riskTraitDescs[0] = "없음";

                for (int i = 1; i < riskTraits.Length; i++)
                {
                    riskTraitNames[i] = StringGetter.GetRiskTraitName(riskTraits[i]);
                    // Each description is fetched with the level argument 1.
                    riskTraitDescs[i] = StringGetter.GetRiskTraitSelectedDesc(riskTraits[i], 1);
                }
            }
            // Restores the trait picked in an earlier session under the key "DevRiskTrait",
            // defaulting to 0 (no trait). The trait buttons write the key back.
            riskTraitTID = GamePrefs.GetInt("DevRiskTrait", 0);
            RefreshStageNameString();
        }

        protected override void OnSwitch()
        {
            base.OnSwitch();
            RefreshStageNameString();
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);
            {
                // The tab labels are a new array on every pass; three columns keep the tabs on one
                // row.
                menuTID = SelectionGrid(menuTID, new[] { "스테이지 이동", "위험수준", "난이도" }, 3);

                GUILayout.BeginVertical("Box");
                {
                    switch (menuTID)
                    {
                        case 0:
                            ShowAdjacentStage();
                            break;
                        case 1:
                            ShowRiskLevel();
                            break;
                        case 2:
                            ShowDifficulty();
                            break;
                    }
                }
                GUILayout.EndVertical();
            }
        }

        protected void ShowAdjacentStage()
        {
            GUILayout.BeginHorizontal();
            {
                // A TID of 0 means there is no previous stage, and the button is not drawn. The
                // next-stage check below works the same way.
                if (GameApp.data.stage.PrevStageTID != 0)
                {
                    stageNameString = StringGetter.GetStageName(GameApp.data.stage.PrevStageTID);
                    stageNameString = string.Format("이전 스테이지로 ({0})", stageNameString);
                    Button(stageNameString, () =>
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_PREV_STAGE);
                        isChanged = true;
                    }, false, true);
                }
                if (GameApp.data.stage.NextStageTID != 0)
                {
                    stageNameString = StringGetter.GetStageName(GameApp.data.stage.NextStageTID);
                    stageNameString = string.Format("다음 스테이지로 ({0})", stageNameString);
                    Button(stageNameString, () =>
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
                        isChanged = true;
                    },
                    buttonWidth + 50f, buttonHeight);
                }
            }
            GUILayout.EndHorizontal();

            // Only the stage list scrolls; the previous and next buttons above it stay fixed.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            {
                GUILayout.BeginVertical("Box");
                {
                    ContentLabel("클릭한 스테이지로 이동합니다.", false, false);
                    ShowCustomStage();
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndScrollView();
        }

        protected void ShowCustomStage()
        {
            showCount = 0;
            chapterTID = 0;

            GUILayout.BeginHorizontal();
            {
                // Starts at 1 and skips empty slots. RefreshStageNameString leaves a slot null
                // when the stage has no asset.
                for (int i = 1; i < stageNames.Length; i++)
                {
                    if (string.IsNullOrEmpty(stageNames[i]))
                    {
                        continue;
                    }

                    stageTID = stageCandidates[i].Enum32ToInt();
                    // The chapter is the TID divided by 100, rounded down. For example, 1203
                    // becomes floor(12.03), which is 12, and 305 becomes 3.
                    int targetChapterTID = Mathf.FloorToInt(stageTID * 0.01f);

                    // A new chapter closes the open row, adds a 10-pixel gap, opens a new row and
                    // restarts the count at 1. Within a chapter, counts 1 and 2 just increment. At
                    // 3, 3 % 3 is 0 and a new row opens, so rows hold three buttons each.
                    if (chapterTID != targetChapterTID)
                    {
                        chapterTID = targetChapterTID;
                        showCount = 1;

                        // chapterTID starts at 0, so the first listed stage of a nonzero chapter
                        // closes the row opened at the start of the method. Every Begin/End pair
                        // stays balanced, which IMGUI layout requires.
                        GUILayout.EndHorizontal();
                        GUILayout.Space(10f);
                        GUILayout.BeginHorizontal();
                    }
                    else
                    {
                        if (showCount % 3 == 0)
                        {
                            GUILayout.EndHorizontal();
                            GUILayout.BeginHorizontal();
                        }
                        showCount++;
                    }
                    Button(stageNames[i], () =>
                    {
                        GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, stageTID);
                        isChanged = true;
                    },
                    buttonWidth + 50f, buttonHeight);
                }
            }
            GUILayout.EndHorizontal();
        }

        protected void ShowDifficulty()
        {
            int difficulty = GameApp.data.stage.GetDifficulty();
            int maxDifficulty = GameApp.data.stage.GetMaxDifficulty();

            string difficultyText
                = string.Format("어썰트 레벨 (난이도): {0} / {1}", difficulty, maxDifficulty);

            TitleLabel(difficultyText, false, false);

            GUILayout.BeginHorizontal();
            {
                Button("현재 난이도 감소", () =>
                {
                    GameApp.data.stage.DowngradeDifficulty();
                    isChanged = true;
                }, true, true);
                Button("현재 난이도 증가", () =>
                {
                    GameApp.data.stage.UpgradeDifficulty();
                    isChanged = true;
                }, true, true);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                Button("최대 난이도 감소", () =>
                {
                    GameApp.data.stage.DowngradeMaxDifficulty();
                    isChanged = true;
                }, true, true);
                Button("최대 난이도 증가", () =>
                {
                    GameApp.data.stage.UpgradeMaxDifficulty();
                    isChanged = true;
                }, true, true);
            }
            GUILayout.EndHorizontal();
        }

        protected void ShowRiskLevel()
        {
            int currentLevel = GameApp.data.stage.RiskLevel;
            // The maximum is formatted with no decimals.
            string text = string.Format("위험수준: {0}/{1:0}", currentLevel, GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX);

            TitleLabel(text, false, false);

            GUILayout.BeginHorizontal();
            {
                Button("위험수준 감소", RiskLevelDown, true, true);
                Button("위험수준 증가", RiskLevelUp, true, true);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                Button("위험수준 제약 감소", DangerMinLevelDown, true, true);
                Button("위험수준 제약 증가", DangerMinLevelUp, true, true);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical();
            {
                TitleLabel("위험수준 특성", Color.yellow, false, false);
                ContentLabel("설정한 위험수준 특성을 가지고 몬스터가 등장합니다.", false, false);

                scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
                {
                    // Starts at 1 so the no-trait slot is never offered as a button.
                    for (int i = 1; i < riskTraitNames.Length; i++)
                    {
                        GUILayout.BeginHorizontal("Box");

                        string text2;
                        // The chosen trait gets a green rich-text suffix.
                        if (riskTraitTID == i)
                        {
                            text2 = riskTraitNames[i] + " <color=#69FF0F>(선택됨)</color>";
                        }
                        else
                        {
                            text2 = riskTraitNames[i];
                        }

                        Button(text2, () =>
                        {
                            riskTraitTID = i;
                            // Persists the choice so that Initialize restores it next time.
                            GamePrefs.SetInt("DevRiskTrait", riskTraitTID);
                        }, true, true);
                        ContentLabel(riskTraitDescs[i], false, true);

                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndScrollView();

                Button("선택한 위험수준 특성으로 위험수준 증가", RiskLevelUpWithRiskTriat, false, true);
            }
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Does nothing while no trait is chosen (riskTraitTID 0). Otherwise it raises the risk
        /// level by 1 with the chosen trait.
        /// </summary>
        private void RiskLevelUpWithRiskTriat()
        {
            if (riskTraitTID == 0)
            {
                return;
            }
            GameApp.data.stage.DangerLevelUp(1, riskTraitTID);
            isChanged = true;
        }

        private void RiskLevelUp()
        {
            GameApp.data.stage.DangerLevelUp(1);
            isChanged = true;
        }

        private void RiskLevelDown()
        {
            GameApp.data.stage.DangerLevelDown(1);
            isChanged = true;
        }

        /// <summary>
        /// These two change the minimum risk level by 1 and, unlike the handlers above, leave
        /// isChanged untouched.
        /// </summary>
        private void DangerMinLevelUp()
        {
            GameApp.data.stage.DangerMinLevelUp(1);
        }

        private void DangerMinLevelDown()
        {
            GameApp.data.stage.DangerMinLevelDown(1);
        }

        /// <summary>
        /// Rebuilds every label from scratch, so the current-stage highlight follows the current
        /// stage. Slot 0 stays null, and so does any stage without a StageAsset; ShowCustomStage
        /// skips those.
        /// </summary>
        protected void RefreshStageNameString()
        {
            stageNames = new string[stageCandidates.Length];

            for (int i = 1; i < stageCandidates.Length; i++)
            {
                stageTID = stageCandidates[i].Enum32ToInt();
                stageNameString = StringGetter.GetStageName(stageCandidates[i]);

                if (string.IsNullOrEmpty(stageNameString))
                {
                    // Falls back to the enum member name when no display name is found.
                    stageNameString = stageCandidates[i].ToString();
                }

                if (GameApp.data.stage.CurrentStageTID == stageTID)
                {
                    stageNameString = stageNameString.ToSelectString();
                }

                StageAsset stageAsset = ObmeRix.Data.AssetManager.GetStageAsset(stageTID);
                if (stageAsset == null)
                {
                    continue;
                }

                BattleTypes battleType = stageAsset.Data.BattleType;
                // Stages with the PracticeRange or BossTest battle type show their TID styled by
                // ToErrorString. Other stages show the plain number, for example "<b>Name</b>
                // (1203)".
                bool isTest = (battleType == BattleTypes.PracticeRange ||
                    battleType == BattleTypes.BossTest);
                if (!isTest)
                {
                    stageNames[i] = string.Format("<b>{0}</b> ({1})", stageNameString, stageTID);
                }
                else
                {
                    stageNames[i] = string.Format("<b>{0}</b> ({1})", stageNameString, stageTID.ToErrorString());
                }
            }
        }
    }
}
