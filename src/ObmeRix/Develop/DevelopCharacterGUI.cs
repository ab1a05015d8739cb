/*
 * Draws a two-tab debug window for player data. The first tab picks the playable character, shows
 * level and experience with level-up buttons, and lists traits filtered by the chosen character
 * and trait type, with buttons to add, upgrade, select or clear them. The second tab lists each
 * affinity NPC with a button to add or raise its affinity. Names are loaded once in Initialize,
 * trait data is reloaded for the current character in OnSwitch, and every button writes straight
 * into GameApp.data.
 */
using System.Text;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.Develop {
    public class DevelopCharacterGUI : XDevelopGUI {
        private string[] _menuString = new string[] { "플레이어", "우호도" };
        /// <summary>
        /// Cloned trait table for the current character, refreshed in OnSwitch; ShowCharacterTrait
        /// filters it on each draw and AddAllCharacterTrait walks all of it.
        /// </summary>
        private CharacterTraitData[] characterTraitDatas;
        private string[] _playerCharacterNames;
        private string[] _affinityCharacterNames;
        /// <summary>
        /// Display names for the trait type grid; entry i names the enum's value after the first,
        /// and ShowCharacterTrait turns the grid index back into a type by adding one.
        /// </summary>
        private string[] traitTypes;
        private int _selectedCharacterIndex;
        /// <summary>
        /// Row index of the affinity list being drawn; AddAffinity and UpgradeAffinity take no
        /// argument and read it to know which NPC to change.
        /// </summary>
        private int _selectecdAffinityCharacterIndex;
        private int _selectedTypeIndex;

        private StringBuilder _stringBuilder;
        private int _menuIndex;

        protected override DevelopGUINames Name {
            get {
                return DevelopGUINames.Character;
            }
        }
        private int CurrentCharacterTID {
            get {
                return GameApp.data.character.CurrentCharacterTID;
            }
        }

        protected override void Initialize() {
            _stringBuilder = new StringBuilder();
            LoadCharacterTraitTypes();
            LoadPlayerCharacterNames();
            LoadAffinityCharacterNames();
        }

        protected override void OnSwitch() {
            base.OnSwitch();
            // Maps the current character TID onto the four-entry name grid: 1001 gives 0, 1004
            // gives 3, and anything outside that range is clamped to 0 or 3.
            _selectedCharacterIndex = Mathf.Clamp(GameApp.data.character.CurrentCharacterTID - 1001, 0, 3);
            LoadCharacterTraitDatas();
        }

        private void LoadCharacterTraitDatas() {
            characterTraitDatas = Data.JsonDataManager.GetCharacterTraitDatasClone(CurrentCharacterTID);
        }

        private void LoadCharacterTraitTypes() {
            CharacterTraitTypes[] types = (CharacterTraitTypes[])System.Enum.GetValues(typeof(CharacterTraitTypes));
            // The first enum value is left out, so the array is one shorter than the enum and
            // entry i holds the name of types[i + 1].
            traitTypes = new string[types.Length - 1];
            for (int i = 0; i < types.Length - 1; i++) {
                traitTypes[i] = StringGetter.GetTraitType(types[i + 1]);
            }
        }

        private void LoadPlayerCharacterNames() {
            _playerCharacterNames = new string[]{
                StringGetter.GetCharacterName(CharacterNames.Kill),
                StringGetter.GetCharacterName(CharacterNames.Darcy),
                StringGetter.GetCharacterName(CharacterNames.Jenny),
                StringGetter.GetCharacterName(CharacterNames.Zett)
            };
        }

        private void LoadAffinityCharacterNames() {
            _affinityCharacterNames = new string[GameDefine.AFFINITY_NPCS.Length];

            for (int i = 0; i < GameDefine.AFFINITY_NPCS.Length; i++) {
                _affinityCharacterNames[i] = StringGetter.GetSpeakerName(GameDefine.AFFINITY_NPCS[i].ToString());
            }
        }

        protected override void ShowWindow(int windowID) {
            base.ShowWindow(windowID);

            _menuIndex = SelectionGrid(_menuIndex, _menuString, 4);
            GUILayout.Space(10.0f);

            GUILayout.BeginVertical("Box");
            switch (_menuIndex) {
                case 0:
                    ShowPlayerCharacter();
                    ShowCharacterTraitTitle();
                    // Only the trait list scrolls; the character picker and the trait type grid
                    // above it stay fixed.
                    scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
                    ShowCharacterTrait();
                    GUILayout.EndScrollView();
                    break;
                case 1: ShowAffinityCharacter(); break;
            }
            GUILayout.EndVertical();
        }

        private void ShowPlayerCharacter() {
            TitleLabel("플레이어 캐릭터 선택", Color.yellow);

            // ChangeCurrentCharacter runs on every draw with the grid's choice, offset by 1001
            // back into a TID, and acts only when that TID differs from the current one.
            _selectedCharacterIndex = SelectionGrid(_selectedCharacterIndex, _playerCharacterNames, 4);
            ChangeCurrentCharacter(_selectedCharacterIndex + 1001);

            int maxExp = GameApp.data.character.GetMaxEXPWithCurrentLevel();
            int playerLevel = GameApp.data.character.Level;
            int playerExp = GameApp.data.character.ExperiencePoint;
            string info = string.Format("Lv: {0}, EXP: {1} / {2}", playerLevel, playerExp, maxExp);
            ContentLabel(info, true, false);

            GUILayout.BeginHorizontal("Box");
            Button("레벨 업 +1", () => AddCharacterLevel(1), true, true);
            Button("레벨 업 +10", () => AddCharacterLevel(10), true, true);
            GUILayout.EndHorizontal();
        }

        private void ShowAffinityCharacter() {
            TitleLabel("우호도 관리", Color.yellow);

            GUILayout.BeginHorizontal("Box");
            Button("모든 캐릭터 우호도 증가", UpgradeAllAffinity, true, true);
            Button("모든 캐릭터 우호도 감소", DowngradeAllAffinity, true, true);
            GUILayout.EndHorizontal();

            NpcNames[] names = GameDefine.AFFINITY_NPCS;

            for (int i = 0; i < names.Length; i++) {
                // Set before this row's buttons are drawn so the argument-free callbacks address
                // this row's NPC.
                _selectecdAffinityCharacterIndex = i;

                int affinityLevel;
                GUILayout.BeginHorizontal("Box");
                // Three states per NPC: not yet known gets a button adding it at affinity 1, known
                // below the maximum gets a button raising it one level, and at the maximum only a
                // label is shown.
                if (GameApp.data.affinity.ContainsKey(names[i])) {
                    if (GameApp.data.affinity.CheckMaxAffinity(names[i])) {
                        TitleLabel(_affinityCharacterNames[i].ToString() + " Lv.Max", true, true);
                    } else {
                        affinityLevel = GameApp.data.affinity.FindAffinity(names[i]);
                        Button(_affinityCharacterNames[i].ToString() + " Lv." + affinityLevel, UpgradeAffinity, true, true);
                    }
                } else {
                    Button(_affinityCharacterNames[i].ToString(), AddAffinity, true, true);
                }
                ContentLabel(StringGetter.GetAffinityDesc(names[i]), false, true);
                GUILayout.EndHorizontal();
            }
        }

        private void AddAffinity() {
            GameApp.data.affinity.Add(GameDefine.AFFINITY_NPCS[_selectecdAffinityCharacterIndex], 1);
        }

        private void UpgradeAffinity() {
            GameApp.data.affinity.Upgrade(GameDefine.AFFINITY_NPCS[_selectecdAffinityCharacterIndex]);
        }

        /// <summary>
        /// Calls Upgrade for every affinity NPC, including ones not yet added or already at
        /// maximum; how those cases are handled rests with Upgrade.
        /// </summary>
        private void UpgradeAllAffinity() {
            for (int i = 0; i < GameDefine.AFFINITY_NPCS.Length; i++) {
                GameApp.data.affinity.Upgrade(GameDefine.AFFINITY_NPCS[i]);
            }
        }

        private void DowngradeAllAffinity() {
            for (int i = 0; i < GameDefine.AFFINITY_NPCS.Length; i++) {
                GameApp.data.affinity.Downgrade(GameDefine.AFFINITY_NPCS[i]);
            }
        }

        private void ShowCharacterTraitTitle() {
            _selectedTypeIndex = SelectionGrid(_selectedTypeIndex, traitTypes, 4);

            GUILayout.BeginHorizontal();
            Button("모든 캐릭터 특성 삭제", () => ClearCharacterTrait(), true, true);
            Button("모든 캐릭터 특성 추가", () => AddAllCharacterTrait(), true, true);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// 캐릭터 고유특성 항목 보여주기
        /// </summary>
        private void ShowCharacterTrait() {
            int currentStep = 0;
            int traitTID = 0;
            CharacterNames character;
            CharacterTraitTypes traitType = CharacterTraitTypes.None;

            float[] values = null;
            string content = null;
            bool lockLevel = false;
            bool selected = false;
            XCharacterTrait traitData = null;
            int level = 1;

            // Shows entries meant for the shared Player owner or for the character chosen in the
            // grid, of the selected trait type, in table order.
            for (int i = 0; i < characterTraitDatas.Length; i++) {
                character = BitConvert.IntToEnum32<CharacterNames>(_selectedCharacterIndex + 1001);
                if (CharacterNames.Player == characterTraitDatas[i].Character || character == characterTraitDatas[i].Character) {
                    traitType = BitConvert.IntToEnum32<CharacterTraitTypes>(_selectedTypeIndex + 1);
                    if (traitType == characterTraitDatas[i].Type) {
                        // currentStep starts at 0, so the first shown entry gets a Step header and
                        // another appears each time the step differs from the previous shown
                        // entry; entries of one step share a header only when they sit next to
                        // each other in the table.
                        if (currentStep != characterTraitDatas[i].Step) {
                            currentStep = characterTraitDatas[i].Step;
                            TitleLabel(string.Format($"Step {currentStep}"), Color.yellow);
                        }

                        traitTID = characterTraitDatas[i].TID;
                        TraitNames traitName = characterTraitDatas[i].Name;
                        // The label is assembled here: the trait name first, then the check
                        // methods below append the level or Lv.Max, Locked and Selected as side
                        // effects, so they must run after this Clear and before ToString is read.
                        _stringBuilder.Clear();
                        _stringBuilder.Append(StringGetter.GetTraitName(traitTID));
                        traitData = GameApp.data.trait.Find(traitTID);

                        // Unowned traits are described at level 1 so the preview shows their
                        // first-level values.
                        level = 1;
                        if (traitData != null) { level = traitData.Level; }
                        values = CharacterTraitEx.GetValuesForString(traitName, level);
                        content = StringGetter.GetSelectedTraitDesc(traitName, values);

                        bool containsTrait = CheckTraitContains(traitTID);
                        // CheckTraitMaxLevel reads the owned trait's level without a null check,
                        // so it is only called when the trait is owned.
                        bool maxLevel = containsTrait ? CheckTraitMaxLevel(characterTraitDatas[i]) : false;
                        lockLevel = CheckTraitLocked(characterTraitDatas[i]);
                        selected = CheckTraitSelecteded(traitTID);
                        GUILayout.BeginVertical("Box");
                        GUILayout.BeginHorizontal("Box");
                        // Maxed or locked traits get a button with no action; otherwise the button
                        // adds the trait or raises it one level.
                        if (maxLevel) {
                            Button(_stringBuilder.ToString(), null, true, true);
                            ContentLabel(content);
                        } else {
                            if (lockLevel) {
                                Button(_stringBuilder.ToString(), null, true, true);
                                ContentLabel(content);
                            } else {
                                Button(_stringBuilder.ToString(), () => AddCharacterTrait(traitTID), true, true);
                                ContentLabel(content);
                            }
                        }
                        GUILayout.EndHorizontal();
                        if (lockLevel) {
                            ContentLabel("캐릭터 레벨이 부족합니다.".ToErrorString());
                        }
                        // Only owned traits not already in the preset get a Select button, which
                        // stores the trait in the preset under its type and step.
                        if (containsTrait) {
                            if (!selected) {
                                Button("선택", () => SetCharacterTrait(traitType.Enum32ToInt(), currentStep, traitTID), true, true);
                            }
                        }
                        GUILayout.EndVertical();
                    }
                }
            }
        }

        protected bool CheckTraitContains(int traitTID) {
            return GameApp.data.trait.ContainsKey(traitTID);
        }

        protected bool CheckTraitMaxLevel(CharacterTraitData traitData) {
            XCharacterTrait trait = GameApp.data.trait.Find(traitData.TID);

            // Example: level 3 with MaxLevel 3 appends Lv.Max and returns true; level 2 appends
            // the colored level and returns false.
            if (trait.Level >= traitData.MaxLevel) {
                _stringBuilder.Append("Lv.Max".ToWarningString());
                return true;
            } else {
                _stringBuilder.Append(StringGetter.GetColorLevel(trait.Level));
            }
            return false;
        }

        protected bool CheckTraitLocked(CharacterTraitData traitData) {
            // Locked while the trait's required character level is above the current level, for
            // example a requirement of 10 at level 8.
            if (traitData.UnlockCharacterLevel > GameApp.data.character.Level) {
                _stringBuilder.Append(" Locked".ToErrorString());
                return true;
            }
            return false;
        }

        protected bool CheckTraitSelecteded(int traitTID) {
            if (GameApp.data.trait.ContainsTraitInPreset(traitTID)) {
                _stringBuilder.Append(" Selected".ToColorString(Color.cyan));
                return true;
            }
            return false;
        }

        private void AddCharacterTrait(int traitTID) {
            // A trait not yet owned is added for the current character; an owned one is upgraded
            // by one level.
            if (!GameApp.data.trait.ContainsKey(traitTID)) {
                GameApp.data.trait.Add(CurrentCharacterTID, traitTID);
                return;
            }
            GameApp.data.trait.Upgrade(traitTID);
        }

        private void SetCharacterTrait(int traitType, int step, int traitTID) {
            GameApp.data.trait.SetTraitInPreset(traitType, step, traitTID);
        }

        /// <summary>
        /// 캐릭터 레벨 올리기
        /// </summary>
        private void AddCharacterLevel(int value) {
            // Each level also grants one trait point, so +10 makes ten LevelUp and ten PointUp
            // calls.
            for (int i = 0; i < value; i++) {
                GameApp.data.character.LevelUp();
                GameApp.data.trait.PointUp();
            }
        }

        /// <summary>
        /// 모든 캐릭터 특성 삭제
        /// </summary>
        private void ClearCharacterTrait() {
            // Walks the keys from the end because each Remove shortens the collection, so the
            // indexes still to be visited stay valid.
            for (int i = GameApp.data.trait.Count - 1; i >= 0; i--) {
                int key = GameApp.data.trait.Keys[i];
                GameApp.data.trait.Remove(key);
            }
            GameApp.data.trait.SetPoint(GameApp.data.character.Level);
        }

        /// <summary>
        /// 모든 캐릭터 특성 추가
        /// </summary>
        private void AddAllCharacterTrait() {
            // One click raises every entry of the loaded table by a single step, not to its
            // maximum: a missing trait is added and a level 2 trait with MaxLevel 5 becomes level
            // 3. Entries are not filtered by the selected character or type.
            for (int i = 0; i < characterTraitDatas.Length; i++) {
                XCharacterTrait trait = GameApp.data.trait.Find(characterTraitDatas[i].TID);

                if (trait == null || trait.Level < characterTraitDatas[i].MaxLevel) {
                    AddCharacterTrait(characterTraitDatas[i].TID);
                }
            }
        }

        /// <summary>
        /// 캐릭터 바꾸기
        /// </summary>
        private void ChangeCurrentCharacter(int characterTID) {
            // The guard matters because this runs on every draw; on a real change the character is
            // added and selected, given and equipped with its first weapon, and a scene restart is
            // requested.
            if (GameApp.data.character.CurrentCharacterTID != characterTID) {
                GameApp.data.character.AddCharacter(characterTID);
                GameApp.data.character.SetCharacter(characterTID);

                GameApp.data.weapon.AddCharacterFirstWeapon(characterTID);
                GameApp.data.weapon.SetWeaponAsFirstWeaponOfCharacter(characterTID);
                GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            }
        }
    }
}
