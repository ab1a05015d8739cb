/*
 * Lets the user browse cores of one chosen type and change the player's copies of them. Initialize
 * fixes the four selectable types and their labels; Load then fetches the candidates for the
 * selected type and precomputes four display strings per TID, which ShowString reads by TID while
 * drawing. Each action that changes the selection, grade or level calls Load again so the cached
 * strings follow the player's data. The window shows either one candidate at a time, moved with
 * previous and next buttons, or all candidates of the type in one list.
 */
using System;
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopCoreGUI : XDevelopGUI
    {
        /// <summary>
        /// Index into coreTypes and typesStrings; both arrays share the same order.
        /// </summary>
        private int selectedCoreTypeIndex = 0;
        /// <summary>
        /// Position in CoreCandidates for the one-at-a-time view; reset to 0 whenever the type
        /// changes.
        /// </summary>
        private int selectedCoreIndex = 0;

        private bool isIndividualShow = true;
        private CoreTypes[] coreTypes;
        private string[] typesStrings;
        /// <summary>
        /// Candidates for the selected type plus four caches keyed by core TID, all rebuilt
        /// together in Load so every listed TID has an entry in each cache.
        /// </summary>
        private List<CoreData> CoreCandidates = new List<CoreData>(16);
        private Dictionary<int, string> CoreNameString = new Dictionary<int, string>();
        private Dictionary<int, string> CoreSubtitleString = new Dictionary<int, string>();
        private Dictionary<int, string> CoreDescString = new Dictionary<int, string>();
        private Dictionary<int, string> CoreValueString = new Dictionary<int, string>();

        protected override DevelopGUINames Name
        {
            get { return DevelopGUINames.Core; }
        }

        protected override void Initialize()
        {
            selectedCoreTypeIndex = 0;
            selectedCoreIndex = 0;
            // Load indexes coreTypes, so it depends on this call having filled the array first.
            LoadCoreTypes();
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);
            ShowCoreTypes();
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            GUILayout.BeginVertical("Box");
            {
                // Skips the body when the candidate list is empty or the selected index is past
                // its end.
                if (CoreCandidates.Count > selectedCoreIndex)
                {
                    if (isIndividualShow)
                    {
                        ShowMoveCoreIndex();
                        ShowCore(selectedCoreIndex);
                    }
                    else
                    {
                        for (int i = 0; i < CoreCandidates.Count; i++)
                        {
                            ShowCore(i);
                            GUILayout.Space(5f);
                        }
                    }
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndScrollView();
        }

        protected override void OnSwitch()
        {
            base.OnSwitch();

            Load();
        }

        private void LoadCoreTypes()
        {
            coreTypes = new[] { CoreTypes.Electric, CoreTypes.Ignition, CoreTypes.Frozen, CoreTypes.Toughness };
            typesStrings = new string[coreTypes.Length];

            for (int i = 0; i < coreTypes.Length; i++)
            {
                typesStrings[i] = StringGetter.GetCoreType(coreTypes[i]);
            }
        }

        private void Load()
        {
            // The caches are cleared before refilling because Dictionary.Add throws on an existing
            // key; two candidates sharing a TID would still make it throw.
            CoreData[] coreDatas = JsonDataManager.FindCoreDataCloneWithType(coreTypes[selectedCoreTypeIndex]);
            CoreCandidates.Clear();
            CoreCandidates.AddRange(coreDatas);
            CoreNameString.Clear();
            CoreSubtitleString.Clear();
            CoreDescString.Clear();
            CoreValueString.Clear();

            for (int i = 0; i < CoreCandidates.Count; i++)
            {
                string label;
                string grade;
                string level;
                string subtitle;
                string desc;
                string value;

                int tid = CoreCandidates[i].TID;
                CoreData coreData = JsonDataManager.FindCoreDataClone(tid);
                XCore core = GameApp.data.core.Find(tid);

                // A core the player owns shows its real grade and level and pairs the values at
                // its level with those at level + 1; an unowned core shows values computed for
                // grade 1, level 1.
                if (core != null)
                {
                    grade = StringGetter.GetGradeName(core.Grade);
                    level = StringGetter.GetColorLevel(core.Level);
                    label = string.Format("{0} {1} {2}", grade, level, StringGetter.GetCoreName(tid));
                    subtitle = StringGetter.GetCoreAttackMethod(coreData.CoreAttackMethod);
                    // For example, an owned core at level 3 gets values for level 3 and level 4,
                    // and GetCoreSelectedValue receives both arrays.
                    float[] values = CoreEx.GetValuesForString(core.TID, core.Grade, core.Level);
                    float[] afterValues = CoreEx.GetValuesForString(core.TID, core.Grade, core.Level + 1);
                    desc = StringGetter.GetCoreDesc(tid, values);
                    value = StringGetter.GetCoreSelectedValue(tid, values, afterValues);
                }
                else
                {
                    label = StringGetter.GetCoreName(tid);
                    subtitle = StringGetter.GetCoreAttackMethod(coreData.CoreAttackMethod);
                    float[] values = CoreEx.GetValuesForString(tid, 1, 1);
                    desc = StringGetter.GetCoreDesc(tid, values);
                    value = StringGetter.GetCoreValue(tid, values);
                }

                CoreNameString.Add(tid, label);
                CoreSubtitleString.Add(tid, subtitle);
                CoreDescString.Add(tid, desc);
                CoreValueString.Add(tid, value);
            }
        }

        private void ShowCoreTypes()
        {
            GUILayout.BeginVertical("Box");
            {
                // Four columns put all four types on one row; picking a new type resets the
                // one-at-a-time index and reloads.
                int newSelectedCoreTypeIndex = SelectionGrid(selectedCoreTypeIndex, typesStrings, 4);
                if (newSelectedCoreTypeIndex != selectedCoreTypeIndex)
                {
                    selectedCoreTypeIndex = newSelectedCoreTypeIndex;
                    selectedCoreIndex = 0;
                    Load();
                }
                // Type descriptions are one-based here: selection index 0 asks for description 1.
                ContentLabel(StringGetter.GetCoreTypeDesc(selectedCoreTypeIndex + 1));
                // Adds every candidate of the type, using its fixed CustomGrade when it has one
                // and Normal otherwise, the same grade choice as the per-core Add button.
                Button("현재 코어 타입 모두 강화", () =>
                {
                    for (int i = 0; i < CoreCandidates.Count; i++)
                    {
                        if (CoreCandidates[i].CustomGrade != GradeNames.None)
                        {
                            GameApp.data.core.Add(CoreCandidates[i].Name, CoreCandidates[i].CustomGrade, 1);
                        }
                        else
                        {
                            GameApp.data.core.Add(CoreCandidates[i].Name, GradeNames.Normal, 1);
                        }
                    }
                }, false);
                // The toggle's label names the mode it switches to, so it differs between the two
                // states.
                if (isIndividualShow)
                {
                    isIndividualShow = GUILayout.Toggle(isIndividualShow, "타입별 코어 보기로 전환", GUILayout.Height(buttonHeight));
                }
                else
                {
                    isIndividualShow = GUILayout.Toggle(isIndividualShow, "개별 코어 보기로 전환", GUILayout.Height(buttonHeight));
                }
            }
            GUILayout.EndVertical();
        }

        private void ShowMoveCoreIndex()
        {
            GUILayout.BeginHorizontal();
            // At either end of the list the button is drawn greyed with no action, which keeps the
            // index within 0 to Count - 1.
            if (selectedCoreIndex > 0)
            {
                Button("이전 코어", PrevCore);
            }
            else
            {
                base.Button("이전 코어".ToDisableString(), null);
            }
            if (selectedCoreIndex < CoreCandidates.Count - 1)
            {
                Button("다음 코어", NextCore);
            }
            else
            {
                base.Button("다음 코어".ToDisableString(), null);
            }
            GUILayout.EndHorizontal();
        }

        private void ShowCore(int index)
        {
            if (CoreCandidates.Count <= index)
            {
                return;
            }
            // Blocked candidates are not drawn but keep their position in CoreCandidates.
            if (CoreCandidates[index].IsBlock)
            {
                return;
            }

            GUILayout.BeginVertical("Box");
            {
                ShowString(CoreCandidates[index].TID);
                // Owned cores get grade and level controls; others get only an Add button with the
                // same grade rule as the bulk add.
                if (GameApp.data.core.ContainsKey(CoreCandidates[index].TID))
                {
                    ShowButtonsForMyCore(CoreCandidates[index].TID);
                }
                else
                {
                    if (CoreCandidates[index].CustomGrade != GradeNames.None)
                    {
                        ShowButtonsForNewCore(CoreCandidates[index].Name, CoreCandidates[index].CustomGrade);
                    }
                    else
                    {
                        ShowButtonsForNewCore(CoreCandidates[index].Name, GradeNames.Normal);
                    }
                }
            }
            GUILayout.EndVertical();
        }

        private void ShowButtonsForMyCore(int tid)
        {
            GUILayout.BeginHorizontal();
            {
                Button("Upgrade", tid, UpgradeCore);
                Button("Downgrade", tid, DowngradeCore);
                Button("LevelUp", tid, LevelUpCore);
                Button("LevelDown", tid, LevelDownCore);
            }
            GUILayout.EndHorizontal();
        }

        private void ShowButtonsForNewCore(CoreNames coreName, GradeNames grade)
        {
            Button("Add", () =>
            {
                GameApp.data.core.Add(coreName, grade, 1);
                Load();
            });
        }

        private void ShowString(int tid)
        {
            TitleLabel(CoreNameString[tid], false);
            GUILayout.Space(5f);
            ContentLabel(CoreSubtitleString[tid].ToSelectString(), false);
            GUILayout.Space(5f);
            ContentLabel(CoreDescString[tid], false);
            GUILayout.Space(5f);
            ContentLabel(CoreValueString[tid], false);
        }

        private void UpgradeCore(int tid)
        {
            // A core with a fixed CustomGrade keeps it: Upgrade and Downgrade do nothing for it,
            // while level changes are allowed for every core.
            if (JsonDataManager.FindCoreDataClone(tid).CustomGrade == GradeNames.None)
            {
                GameApp.data.core.Upgrade(tid);
                Load();
            }
        }

        private void DowngradeCore(int tid)
        {
            if (JsonDataManager.FindCoreDataClone(tid).CustomGrade == GradeNames.None)
            {
                GameApp.data.core.Downgrade(tid);
                Load();
            }
        }

        private void LevelUpCore(int tid)
        {
            GameApp.data.core.LevelUp(tid, 1);
            Load();
        }

        private void LevelDownCore(int tid)
        {
            GameApp.data.core.LevelDown(tid);
            Load();
        }

        private void PrevCore()
        {
            // Clamped to the list: with 5 candidates, NextCore at index 4 stays at 4, and PrevCore
            // at 0 stays at 0.
            selectedCoreIndex = Mathf.Max(selectedCoreIndex - 1, 0);
            Load();
        }

        private void NextCore()
        {
            selectedCoreIndex = Mathf.Min(selectedCoreIndex + 1, CoreCandidates.Count - 1);
            Load();
        }
    }
}
