/*
 * Draws a debug window of every gear in the data tables. Gears are shown as a list, either all of
 * them or only one grade, or one at a time with previous and next buttons. The developer can add,
 * upgrade, downgrade, remove or apply gears on GameApp.data.gear. When the window is shown,
 * OnSwitch loads a cached clone of the gear table, builds title and description strings per gear
 * TID, and builds the grade labels. ShowWindow reads those caches on every draw, so loading must
 * come first, and each per-gear button reloads the strings so titles track new levels. Gears with
 * a negative MaxLevel are applied through a global event instead of being added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.Develop {

    // 기어

    public class DevelopGearGUI : XDevelopGUI {
        /// <summary>
        /// Title text keyed by gear TID and rebuilt by LoadGearData. ShowGear reads it with the
        /// indexer, so a TID that was never loaded throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, string> _titleStrings = new Dictionary<int, string>();
        /// <summary>
        /// Description text keyed by gear TID. It is filled and read the same way as _titleStrings.
        /// </summary>
        private Dictionary<int, string> _descStrings = new Dictionary<int, string>();
        private bool _isIndividualShow = false; // false:기어 리스트 보여주기, true:개별 기어 보여주기
        /// <summary>
        /// Position in _gearDatas of the gear drawn in single-gear mode. It is reset to 0 whenever
        /// the list mode draws, so single mode always reopens at the first gear.
        /// </summary>
        private int _IndividualIndex = 0;
        private bool _useNoticeUI = true;    // 기어 획득 알림 UI 사용 여부
        private bool _useShowByGrade = true; // false:전체 보여주기, true : 등급별로 보여주기
        /// <summary>
        /// A reused buffer for titles, cleared before each title is built.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        private GearData[] _gearDatas;
        /// <summary>
        /// Running number printed beside each drawn gear. It is set to 1 at the start of every draw
        /// and incremented per gear, so it counts only the gears drawn in that call. For example, a
        /// grade filter that shows three gears numbers them 1, 2, 3.
        /// </summary>
        private int _gearIndex = 0;
        /// <summary>
        /// Index into _gradeStrings of the chosen grade. The code compares gear grades with
        /// _gradeTID + 1, so label k matches enum value k + 1.
        /// </summary>
        private int _gradeTID = 0;
        /// <summary>
        /// Labels for the grade grid, built by SetupGradeString. It stays null until the window is
        /// first shown.
        /// </summary>
        private string[] _gradeStrings = null;

        protected override DevelopGUINames Name { get { return DevelopGUINames.Gear; } }

        /// <summary> 끄고 켤때 호출된다. </summary>
        protected override void OnSwitch() {
            base.OnSwitch();

            // Loading runs only when the window turns on. ShowWindow dereferences _gearDatas with
            // no null check, so it depends on this having run.
            if (isShow) {
                LoadGearData();
                SetupGradeString();
            }
        }

        /// <summary> 드로잉 한다. ( XDevelopGUI 에서 호출된다.) </summary>
        protected override void ShowWindow(int windowID) {
            base.ShowWindow(windowID);

            ShowOptions();
            ShowGrades();
            // Restarts the running number for this draw.
            _gearIndex = 1;
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            if (_isIndividualShow) {
                // 개별 기어 보여주기
                ShowDirectionButtons();
                // If the table is empty, nothing is drawn. Otherwise the direction buttons keep
                // the index in range.
                if (_gearDatas.Length > _IndividualIndex) {
                    ShowGear(_gearDatas[_IndividualIndex]);
                }
            }
            else {
                _IndividualIndex = 0;   // 초기화
                ShowGears();
            }
            GUILayout.EndScrollView();
            OnShowWindow();
        }

        private void LoadGearData() {
            // The table is fetched once. Later calls only rebuild the strings from the current
            // player levels.
            if (_gearDatas == null) {
                _gearDatas = JsonDataManager.GetAllGearDataClone();
            }

            for (int i = 0; i < _gearDatas.Length; i++) {
                string titleString = "";
                string descString = "";
                bool contain = GameApp.data.gear.ContainsKey(_gearDatas[i].TID);
                // Only an owned gear with a non-negative MaxLevel gets a level in its title. For
                // example, an owned gear at level 2 of max 5 reads as its name, the colored level
                // 2, then "/5". Unowned gears and one-time gears show only the name.
                if (_gearDatas[i].MaxLevel >= 0 && contain == true) {
                    XGear gear = GameApp.data.gear.Find(_gearDatas[i].TID);
                    _stringBuilder.Clear();
                    _stringBuilder.Append(StringGetter.GetGearName(_gearDatas[i].TID));
                    _stringBuilder.Append(" ");
                    _stringBuilder.Append(StringGetter.GetColorLevel(gear.Level));
                    _stringBuilder.Append("/");
                    _stringBuilder.Append(_gearDatas[i].MaxLevel.ToString());
                    titleString = _stringBuilder.ToString();
                }
                else {
                    titleString = StringGetter.GetGearName(_gearDatas[i].TID);
                }

                descString = GetGearDescString(_gearDatas[i].Name, _gearDatas[i].Grade);
                // The first load adds entries, and later reloads overwrite them so titles follow
                // level changes.
                if (_titleStrings.ContainsKey(_gearDatas[i].TID) == false) {
                    _titleStrings.Add(_gearDatas[i].TID, titleString);
                }
                else {
                    _titleStrings[_gearDatas[i].TID] = titleString;
                }
                if (_descStrings.ContainsKey(_gearDatas[i].TID) == false) {
                    _descStrings.Add(_gearDatas[i].TID, descString);
                }
                else {
                    _descStrings[_gearDatas[i].TID] = descString;
                }
            }
        }

        /// <summary> 옵션 보여주기 </summary>
        private void ShowOptions() {
            GUILayout.BeginHorizontal("Box");
            {
                // Each option button names the action that flips its flag, so its label always
                // shows the opposite of the current state.
                if (_useNoticeUI) {
                    Button("기어 안내 UI 숨기기", () => { _useNoticeUI = false; }, true, true);
                }
                else {
                    Button("기어 안내 UI 보이기", () => { _useNoticeUI = true; }, true, true);
                }

                if (_useShowByGrade) {
                    Button("등급별 기어 숨기기", () => { _useShowByGrade = false; }, true, true);
                }
                else {
                    Button("등급별 기어 보이기", () => { _useShowByGrade = true; }, true, true);
                }

                if (_isIndividualShow) {
                    Button("개별 기어 숨기기", () => { _isIndividualShow = false; }, true, true);
                }
                else {
                    Button("개별 기어 보이기", () => { _isIndividualShow = true; }, true, true);
                }
            }
            GUILayout.EndHorizontal();
        }

        /// <summary> 기어 등급 선택 </summary>
        private void ShowGrades() {
            if (_useShowByGrade) {
                // The grid is drawn only in grade mode. _gradeTID keeps its last value while the
                // grid is hidden, and the bulk buttons below still use it.
                _gradeTID = SelectionGrid(_gradeTID, _gradeStrings, 7);
            }

            GUILayout.BeginHorizontal("Box");
            {
                // For each gear of the selected grade, unowned gears are added and owned gears are
                // upgraded. Neither bulk button calls LoadGearData or sets isChanged, so cached
                // titles keep their old levels until the next reload.
                Button("선택된 등급 기어 모두 획득", () => {
                    for (int i = 0; i < _gearDatas.Length; i++) {
                        // Converts the label index to a grade with the same +1 offset used in
                        // ShowGears.
                        GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_gradeTID + 1);
                        if (_gearDatas[i].Grade == grade) {
                            if (!GameApp.data.gear.ContainsKey(_gearDatas[i].TID)) {
                                GameApp.data.gear.Add(_gearDatas[i].TID);
                            }
                            else {
                                GameApp.data.gear.Upgrade(_gearDatas[i].TID);
                            }
                        }
                    }
                }, true, true);
                Button("선택된 등급 기어 모두 삭제", () => {
                    for (int i = 0; i < _gearDatas.Length; i++) {
                        GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_gradeTID + 1);
                        if (_gearDatas[i].Grade == grade) {
                            if (GameApp.data.gear.ContainsKey(_gearDatas[i].TID)) {
                                GameApp.data.gear.Remove(_gearDatas[i].TID);
                            }
                        }
                    }
                }, true, true);
            }
            GUILayout.EndHorizontal();
        }

        protected string GetGearDescString(GearNames gearName, GradeNames grade) {
            string descString = "";
            // A Risk gear's description is built by concatenating the pieces from GetRiskGearDesc,
            // formatted with values from GearEx. A null result gives an empty string. Every other
            // grade uses the plain description.
            if (grade == GradeNames.Risk) {
                float[] riskValues = GearEx.GetValuesForString(gearName);
                string[] riskDescs = StringGetter.GetRiskGearDesc(gearName, riskValues);
                if (riskDescs != null) {
                    for (int i = 0; i < riskDescs.Length; i++) {
                        descString += riskDescs[i];
                    }
                }
                return descString;
            }
            return StringGetter.GetGearDesc(gearName);
        }

        private void SetupGradeString() {
            Type enumType = typeof(GradeNames);
            GradeNames[] names = (GradeNames[])Enum.GetValues(enumType);

            // The labels skip the first and last members of GradeNames, so an enum of N members
            // gives N-2 labels. For example, 9 members give 7 labels, mapped from names[1] through
            // names[7].
            _gradeStrings = new string[names.Length - 2];
            for (int i = 1; i < names.Length - 1; i++) {
                _gradeStrings[i - 1] = LogStringEx.ToLogString(names[i]);
            }
        }

        /// <summary> 기어 목록 든 타이틀을 그려주는 메소드 </summary>
        private void ShowGears() {
            GUILayout.BeginVertical("Box");
            {
                for (int i = 0; i < _gearDatas.Length; i++) {
                    // With grade mode off, every gear is drawn. Otherwise only gears whose grade
                    // value equals _gradeTID + 1 are drawn; for example, the first label (index 0)
                    // shows grade value 1.
                    if (!_useShowByGrade || ((_gradeTID + 1) == (int)_gearDatas[i].Grade)) {
                        ShowGear(_gearDatas[i]);
                    }
                }
            }
            GUILayout.EndVertical();
        }

        /// <summary> 기어 이전, 다음 버튼 </summary>
        private void ShowDirectionButtons() {
            GUILayout.BeginHorizontal("Box");
            {
                // At either end the button is replaced by a gray label, which keeps
                // _IndividualIndex within 0 to Length-1.
                if (_IndividualIndex > 0) {
                    Button("이전", () => { _IndividualIndex--; }, true, true);
                }
                else {
                    ContentLabel("이전", Color.gray, true, true);
                }

                if (_IndividualIndex < (_gearDatas.Length - 1)) {
                    Button("다음", () => { _IndividualIndex++; }, true, true);
                }
                else {
                    ContentLabel("다음", Color.gray, true, true);
                }
            }
            GUILayout.EndHorizontal();
        }

        /// <summary> 해당 기어 타이틀과 버튼을 그려주며, 어떤 버튼을 그릴 지 판단한다 </summary>
        private void ShowGear(GearData gearData) {
            bool contain = GameApp.data.gear.ContainsKey(gearData.TID);
            bool isMaxLevel = gearData.MaxLevel < 0;    // 일회성
            string name = _titleStrings[gearData.TID];
            string desc = _descStrings[gearData.TID];
            GUILayout.BeginVertical("Box");
            {
                GUILayout.BeginHorizontal();
                {
                    // 데이터 테이블 상 순서 인덱스
                    ContentLabel(_gearIndex.ToString(), 20, 5);
                    _gearIndex++;

                    // Every branch closes the row itself before drawing its buttons, so the
                    // buttons sit under the title. Each branch must call EndHorizontal exactly
                    // once to keep the layout paired.
                    if (isMaxLevel) {
                        // 일회성
                        TitleLabel(name, true, true);
                        ContentLabel(desc, false, true);
                        GUILayout.EndHorizontal();

                        ApplyGear(gearData.Name);
                    }
                    else {
                        // 일회성이 아닐 경우
                        if (!contain) {
                            TitleLabel(name, true, true);
                            ContentLabel(desc, false, true);
                            GUILayout.EndHorizontal();

                            AddGear(gearData);
                        }
                        else {
                            // 보유중일 경우
                            XGear gear = GameApp.data.gear.Find(gearData.TID);
                            TitleLabel(name, true, true);
                            ContentLabel(desc, false, true);
                            GUILayout.EndHorizontal();

                            // When GearEx.CheckMaxLevel returns true, only Downgrade is offered.
                            // Otherwise the gear gets Upgrade plus either Downgrade or Remove.
                            if (GearEx.CheckMaxLevel(gearData)) {
                                DowngradeGear(gearData.TID); // 업그레이드가 불가능해졌을 경우
                            }
                            else {
                                UpgradeGear(gearData, gear.Level); // 업그레이드가 가능한 경우
                            }
                        }
                    }
                }
            }
            GUILayout.EndVertical();
        }

        /// <summary> 추가 버튼 </summary>
        private void AddGear(GearData gearData) {
            // The notice is sent before Add, while the gear is still unowned, so ShowNoticeUI
            // sends level 1. The strings are then reloaded.
            Button("Add", () => {
                ShowNoticeUI(gearData.Name);
                GameApp.data.gear.Add(gearData.Name);
                isChanged = true;
                LoadGearData();
            }, true, true);
        }

        /// <summary> 레벨업 버튼과 삭제 버튼 </summary>
        private void UpgradeGear(GearData gearData, int level) {
            GUILayout.BeginHorizontal("Box");
            {
                Button("Upgrade", () => {
                    // The notice is sent before the upgrade and reports the level the gear is
                    // about to reach. For example, a gear at level 3 shows 4.
                    ShowNoticeUI(gearData.Name);
                    GameApp.data.gear.Upgrade(gearData.TID);
                    isChanged = true;
                    LoadGearData();
                }, true, true);

                // Above level 1 the button is Downgrade; at level 1 it is Remove, so this button
                // never takes a gear below level 1.
                if (level > 1) {
                    Button("Downgrade", () => {
                        GameApp.data.gear.Downgrade(gearData.Name);
                        isChanged = true;
                        LoadGearData();
                    }, true, true);
                }
                else {
                    Button("Remove", () => {
                        GameApp.data.gear.Remove(gearData.Name);
                        isChanged = true;
                        LoadGearData();
                    }, true, true);
                }
            }
            GUILayout.EndHorizontal();
        }

        /// <summary> 디그레이드 버튼 </summary>
        private void DowngradeGear(int gearTID) {
            GUILayout.BeginHorizontal("Box");
            {
                Button("Downgrade", () => {
                    GameApp.data.gear.Downgrade(gearTID);
                    isChanged = true;
                    LoadGearData();
                }, true, true);
            }
            GUILayout.EndHorizontal();
        }

        /// <summary> 1회성 기어 적용 버튼 </summary>
        private void ApplyGear(GearNames gearName) {
            Button("Apply", () => {
                // Sends the gear enum as an int and changes no gear data itself. The notice is
                // sent afterwards, so it reflects whatever the player data holds by then.
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_APPLIED, (int)gearName);
                isChanged = true;
                LoadGearData();
                ShowNoticeUI(gearName);
            }, true, true);
        }

        private void ShowNoticeUI(GearNames gearName) {
            // Does nothing when the notice option is off. Otherwise it sends the gear name with
            // the level after the pending change: the current level + 1 if the gear is owned, or 1
            // if it is not.
            if (_useNoticeUI) {
                XGear gear = GameApp.data.gear.Find(gearName);
                if (gear != null) {
                    // 기어 업그레이드
                    GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, gearName, gear.Level + 1);
                }
                else {
                    // 기어 추가
                    GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, gearName, 1);
                }
            }
        }
    }
}
