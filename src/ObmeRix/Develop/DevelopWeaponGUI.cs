/*
 * Draws the developer panel for weapons: a grid to pick the current character's weapon, a passive
 * picker with level-up, and a list of weapon enhances to add or remove. Opening the panel
 * (OnSwitch) loads the current weapon's data and builds caches of display strings keyed by passive
 * or enhance value, and the draw methods read those caches on every GUI pass. Picking a weapon
 * writes to the weapon store and then sends the restart-scene event. The passive choice is held in
 * selectedWeaponPassiveIndex, and SetWeaponPassive applies it to the store on each draw. Enhance
 * buttons change the enhance store directly.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopWeaponGUI : XDevelopGUI
    {
        /// <summary>
        /// When true, the enhance section shows one enhance at a time with previous/next paging
        /// instead of the full list; the header button flips it.
        /// </summary>
        private bool isIndividualShow;
        /// <summary>
        /// Page position in the single-enhance view. It is kept when the weapon changes, so
        /// ShowWeaponEnhanceIndividual checks it against the list length before indexing.
        /// </summary>
        private int individualIndex;
        /// <summary>
        /// Zero-based slot of the current weapon in weaponString. Each pass compares it with the
        /// grid result to detect a new pick.
        /// </summary>
        private int selectedWeaponIndex;
        /// <summary>
        /// 0 means no passive; values 1..n are the position plus one in DataWeapon.WeaponPassives,
        /// and SetWeaponPassive turns this into a passive TID.
        /// </summary>
        private int selectedWeaponPassiveIndex;
        /// <summary>
        /// Weapon data loaded when the panel opens; its passive and enhance lists fill the string
        /// caches.
        /// </summary>
        private WeaponData DataWeapon;
        /// <summary>
        /// Last weapon name seen by ShowWeapon; when the stored name differs, weaponInfo is looked
        /// up again.
        /// </summary>
        private WeaponNames weaponName;
        private ObmeRix.Data.XWeapon weaponInfo;
        /// <summary>
        /// Display names of the character's weapons, built once and then reused.
        /// </summary>
        private List<string> weaponString = new List<string>();
        private string WeaponManageString;
        private string WeaponPassiveString;
        private string WeaponEnhanceString;
        /// <summary>
        /// Caches keyed by the passive or enhance value as an int, so drawing looks names and
        /// descriptions up here instead of fetching them every pass.
        /// </summary>
        private Dictionary<int, string> weaponPassiveNameString = new Dictionary<int, string>();
        private Dictionary<int, string> weaponEnhanceNameString = new Dictionary<int, string>();
        private Dictionary<int, string> weaponPassiveDescString = new Dictionary<int, string>();
        private Dictionary<int, string> weaponEnhanceDescString = new Dictionary<int, string>();

        //Function--------------------------------------------------------------------------------
        protected override DevelopGUINames Name => DevelopGUINames.Weapon;
        private int CurrentCharacterTID => GameApp.data.character.CurrentCharacterTID;

        // ---------------------------------------------------------------------
        protected override void OnSwitch()
        {
            // Runs on both open and close; data and strings are loaded only on open.
            base.OnSwitch();
            if (isShow)
            {
                // Data is loaded before the strings because LoadString reads DataWeapon.
                LoadWeaponData(GameApp.data.weapon.CurrentWeaponTID);
                LoadString();

                // Example: character TID 2 with weapon TID 23 gives 23 - 20 - 1 = 2, the third
                // grid slot.
                selectedWeaponIndex = GameApp.data.weapon.CurrentWeaponTID - (CurrentCharacterTID * 10) - 1;
                // Keeps only the last digit of the passive TID: 231 gives 1, and 0 (no passive)
                // gives 0.
                selectedWeaponPassiveIndex = GameApp.data.weapon.CurrentWeaponPassiveTID % 10;
            }
        }

        private void LoadString()
        {
            // The weapon list is filled only while it is empty, so later openings reuse it.
            if (weaponString.Count == 0)
            {
                WeaponData[] weaponDatas = JsonDataManager.GetCharacterWeaponDatasClone(CurrentCharacterTID);
                // Starts at index 1, so the first entry of the returned array is left out of the
                // grid.
                for (int i = 1; i < weaponDatas.Length; i++)
                {
                    string name = weaponDatas[i].Name.ToString();
                    name = StringGetter.GetWeaponName(weaponDatas[i].Name);
                    weaponString.Add(name);
                }
            }

            // All caches are rebuilt on every open; the passive strings include the stored level,
            // so they must be refreshed.
            SetTitleString();
            SetWeaponPassiveNameString();
            SetWeaponEnhanceNameString();
            SetWeaponPassiveDescString();
            SetWeaponEnhanceDescString();
        }

        // ---------------------------------------------------------------------
        // 개발자 GUI ScrollView 출력
        protected override void ShowWindow(int windowID)
        {
            // Called for each GUI event while the panel shows, and draws three boxed sections
            // inside a scroll view. Every Begin call has to be matched by its End in the same
            // pass, or GUILayout reports a layout mismatch.
            base.ShowWindow(windowID);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, showHorizontalScrollbar: false, showVerticalScrollbar: true);
            {
                GUILayout.BeginVertical("Box");
                {
                    TitleLabel(WeaponManageString, Color.yellow, true, true);
                    ShowWeapon();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical("Box");
                {
                    TitleLabel(WeaponPassiveString, Color.yellow, true, true);
                    ShowWeaponPassive();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical("Box");
                {
                    TitleLabel(WeaponEnhanceString, Color.yellow, true, true);
                    GUILayout.BeginHorizontal();
                    {
                        // Each header button runs its action in the same GUI pass that detects the
                        // click.
                        Button("개별 무기개조 표기", SwitchIndividualShowEnhance);
                        Button("모든 무기개조 추가", AddAllEnhances);
                        Button("모든 무기개조 삭제", ClearEnhances);
                    }
                    GUILayout.EndHorizontal();

                    // The toggle only changes which enhance view is drawn; both views read and
                    // write the same enhance store.
                    if (isIndividualShow)
                    {
                        ShowWeaponEnhanceIndividual();
                    }
                    else
                    {
                        ShowWeaponEnhance();
                    }
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndScrollView();
        }

        private void ShowWeapon()
        {
            // weaponInfo is looked up again only when the stored weapon name changes, so the
            // lookup doesn't run every pass.
            if (GameApp.data.weapon.CurrentWeaponName != weaponName)
            {
                weaponName = GameApp.data.weapon.CurrentWeaponName;
                weaponInfo = GameApp.data.weapon.FindWeapon(weaponName);
            }

            // The grid shows the stored weapon at slot TID % 10 - 1 (23 gives 2) and returns the
            // clicked slot. Count equals the list length, so all weapons sit in one row.
            int index = SelectionGrid(GameApp.data.weapon.CurrentWeaponTID % 10 - 1, weaponString.ToArray(), weaponString.Count);
            if (index != selectedWeaponIndex) // 무기가 변경된 경우
            {
                selectedWeaponIndex = index;
                // The slot is made one-based again before the TID is built.
                int newWeaponTID = EnumConverter.CharacterToWeapon(CurrentCharacterTID, selectedWeaponIndex + 1);
                SelectWeapon(newWeaponTID);
            }

            ContentLabel("'1','2','3' 키로 무기를 변경합니다.");
        }

        /// <summary>
        /// Adds the weapon if it isn't held yet and equips it. It then syncs the passive selection
        /// to the new weapon's stored passive and sends the restart-scene event.
        /// </summary>
        private void SelectWeapon(int newWeaponTID)
        {
            if (!GameApp.data.weapon.ContainsWeapon(newWeaponTID))
            {
                GameApp.data.weapon.AddWeapon(newWeaponTID);
            }
            GameApp.data.weapon.SetWeapon(newWeaponTID);
            // Without this resync, SetWeaponPassive on the next pass would apply the old weapon's
            // passive choice to the new weapon.
            if (GameApp.data.weapon.CurrentWeaponPassiveTID == 0)
            {
                selectedWeaponPassiveIndex = 0;
            }
            else
            {
                selectedWeaponPassiveIndex = GameApp.data.weapon.CurrentWeaponPassiveTID % 10;
            }

            GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
        }

        private void ShowWeaponPassive()
        {
            // Order matters: the candidate buttons may change selectedWeaponPassiveIndex, and
            // SetWeaponPassive writes that value to the store in the same pass.
            ShowCandidateWeaponPassive();
            ShowCurrentWeaponPassive();
            SetWeaponPassive();
        }

        private void ShowCurrentWeaponPassive()
        {
            TitleLabel("선택된 무기 패시브", true, true);

            // weaponInfo stays null until ShowWeapon has looked it up.
            if (weaponInfo == null)
            {
                return;
            }

            if (weaponInfo.CurrentWeaponPassive == 0)
            {
                TitleLabel("None", true, true);
                return;
            }

            GUILayout.BeginHorizontal();
            {
                // The passive data's MaxLevel sets the limit for the Level Up button.
                var passiveData = JsonDataManager.FindWeaponPassiveDataClone(weaponInfo.CurrentWeaponPassive);
                if (weaponPassiveNameString.ContainsKey(weaponInfo.CurrentWeaponPassive))
                {
                    TitleLabel(weaponPassiveNameString[weaponInfo.CurrentWeaponPassive], true, true);
                }

                int currentPassiveLevel = weaponInfo.GetCurrentWeaponPassiveLevel();
                // Level Up appears only while the stored level is below the data's maximum.
                if (passiveData.MaxLevel > currentPassiveLevel)
                {
                    Button("Level Up", () =>
                    {
                        GameApp.data.weapon.LevelUpWeaponPassive(GameApp.data.weapon.CurrentWeaponTID, weaponInfo.CurrentWeaponPassive);
                        // Names and descriptions include the level, so both caches are rebuilt
                        // after levelling.
                        SetWeaponPassiveNameString();
                        SetWeaponPassiveDescString();
                    });
                }

                if (weaponPassiveDescString.ContainsKey(weaponInfo.CurrentWeaponPassive))
                {
                    ContentLabel(weaponPassiveDescString[weaponInfo.CurrentWeaponPassive], false, true);
                }
            }
            GUILayout.EndHorizontal();
        }

        private void ShowCandidateWeaponPassive()
        {
            GUILayout.BeginHorizontal();
            {
                // None and each passive button only set selectedWeaponPassiveIndex (0 for None, i
                // + 1 otherwise); the store changes later in SetWeaponPassive.
                Button("None", () =>
                {
                    selectedWeaponPassiveIndex = 0;
                });

                if (DataWeapon.WeaponPassives != null)
                {
                    for (int i = 0; i < DataWeapon.WeaponPassives.Length; i++)
                    {
                        int enumValue = BitConvert.Enum32ToInt<WeaponPassiveNames>(DataWeapon.WeaponPassives[i]);
                        // The indexer requires this value in the name cache, which
                        // SetWeaponPassiveNameString fills from the same DataWeapon. Button runs
                        // the lambda during this iteration, so it reads the current i.
                        Button(weaponPassiveNameString[enumValue], () =>
                        {
                            selectedWeaponPassiveIndex = i + 1;
                        });
                    }
                }
            }
            GUILayout.EndHorizontal();
        }

        private void SetWeaponPassive()
        {
            // Runs every pass and pushes the selected passive into the store; the add step is
            // skipped when the weapon already holds the passive.
            if (selectedWeaponPassiveIndex != 0)
            {
                // The one-based index and the current weapon TID together give the passive TID.
                int weaponPassiveTID = EnumConverter.ToWeaponPassive(GameApp.data.weapon.CurrentWeaponTID, selectedWeaponPassiveIndex);
                if (!GameApp.data.weapon.ContainsWeaponPassive(GameApp.data.weapon.CurrentWeaponTID, weaponPassiveTID))
                {
                    GameApp.data.weapon.AddWeaponPassive(GameApp.data.weapon.CurrentWeaponTID, weaponPassiveTID);
                }
                GameApp.data.weapon.SetWeaponPassive(GameApp.data.weapon.CurrentWeaponTID, weaponPassiveTID);
            }
            else
            {
                // Reset runs only while a passive is set, so a cleared store is not touched each
                // pass.
                if (GameApp.data.weapon.CurrentWeaponPassiveTID != 0)
                {
                    GameApp.data.weapon.ResetWeaponPassive();
                }
            }
        }

        private void SwitchIndividualShowEnhance()
        {
            isIndividualShow = !isIndividualShow;
        }

        private void AddAllEnhances()
        {
            // Adds every enhance of the current weapon, skipping ones already held so none is
            // added twice.
            var enhances = JsonDataManager.GetWeaponEnhances(GameApp.data.weapon.CurrentWeaponName);
            for (int i = 0; i < enhances.Length; i++)
            {
                if (!GameApp.data.enhance.Contains(enhances[i]))
                {
                    GameApp.data.enhance.Add(enhances[i]);
                }
            }
        }

        private void ClearEnhances()
        {
            // Each held enhance is removed from the player's weapon system first; the loop reads
            // Enhances before RemoveIngameData runs on the store.
            for (int i = 0; i < GameApp.data.enhance.Enhances.Count; i++)
            {
                CharacterManager.playerCharacter.weaponSystem.RemoveWeaponEnhnaceExtern(GameApp.data.enhance.Enhances[i]);
            }
            GameApp.data.enhance.RemoveIngameData();
        }

        private void ShowWeaponEnhanceIndividual()
        {
            // The list is fetched every pass, so it follows the current weapon.
            WeaponEnhanceData[] weaponEnhances = JsonDataManager.GetWeaponEnhanceDatasClone(GameApp.data.weapon.CurrentWeaponName);

            GUILayout.BeginHorizontal();
            {
                // Previous shows only above index 0 and Next only below the last index, which
                // keeps paging in range.
                if (individualIndex > 0)
                {
                    Button("이전", () =>
                    {
                        individualIndex--;
                    });
                }

                if (individualIndex < weaponEnhances.Length - 1)
                {
                    Button("다음", () =>
                    {
                        individualIndex++;
                    });
                }
            }
            GUILayout.EndHorizontal();

            // After a switch to a weapon with fewer enhances, individualIndex can be past the end,
            // and then nothing is drawn.
            if (weaponEnhances.Length > individualIndex)
            {
                int enhanceTID = weaponEnhances[individualIndex].TID;
                GUILayout.BeginVertical("Box");
                {
                    GUILayout.BeginHorizontal();
                    {
                        // Held enhances are drawn with the ToSelectString styling.
                        if (weaponEnhanceNameString.ContainsKey(enhanceTID))
                        {
                            if (!GameApp.data.enhance.Contains(enhanceTID))
                            {
                                TitleLabel(weaponEnhanceNameString[enhanceTID], true, true);
                            }
                            else
                            {
                                TitleLabel(weaponEnhanceNameString[enhanceTID].ToSelectString(), true, true);
                            }
                        }

                        if (weaponEnhanceDescString.ContainsKey(enhanceTID))
                        {
                            ContentLabel(weaponEnhanceDescString[enhanceTID], false, true);
                        }
                    }
                    GUILayout.EndHorizontal();

                    // An enhance that isn't held shows a message instead of Add when it is
                    // blocked. A held enhance offers Remove.
                    if (!GameApp.data.enhance.Contains(enhanceTID))
                    {
                        if (weaponEnhances[individualIndex].IsBlock)
                        {
                            string text = "아직 사용할 수 없습니다.";
                            ContentLabel(text.ToErrorString(), false, true);
                        }
                        else
                        {
                            Button("Add", () =>
                            {
                                GameApp.data.enhance.Add(enhanceTID);
                            });
                        }

                    }
                    else
                    {
                        Button("Remove", () =>
                        {
                            GameApp.data.enhance.Remove(enhanceTID);
                        });
                    }
                }
                GUILayout.EndVertical();
            }
        }

        private void ShowWeaponEnhance()
        {
            // Uses the same card layout as the single view, drawn for every enhance of the current
            // weapon.
            WeaponEnhanceData[] weaponEnhances = JsonDataManager.GetWeaponEnhanceDatasClone(GameApp.data.weapon.CurrentWeaponName);
            for (int i = 0; i < weaponEnhances.Length; i++)
            {
                int enhanceTID = weaponEnhances[i].TID;
                GUILayout.BeginVertical("Box");
                {
                    GUILayout.BeginHorizontal();
                    {
                        if (weaponEnhanceNameString.ContainsKey(enhanceTID))
                        {
                            if (!GameApp.data.enhance.Contains(enhanceTID))
                            {
                                TitleLabel(weaponEnhanceNameString[enhanceTID], true, true);
                            }
                            else
                            {
                                TitleLabel(weaponEnhanceNameString[enhanceTID].ToSelectString(), true, true);
                            }
                        }

                        if (weaponEnhanceDescString.ContainsKey(enhanceTID))
                        {
                            ContentLabel(weaponEnhanceDescString[enhanceTID], false, true);
                        }
                    }
                    GUILayout.EndHorizontal();

                    if (!GameApp.data.enhance.Contains(enhanceTID))
                    {
                        if (weaponEnhances[i].IsBlock)
                        {
                            string text = "아직 사용할 수 없습니다.";
                            ContentLabel(text.ToErrorString(), false, true);
                        }
                        else
                        {
                            Button("Add", () =>
                            {
                                GameApp.data.enhance.Add(enhanceTID);
                            });
                        }
                    }
                    else
                    {
                        Button("Remove", () =>
                        {
                            GameApp.data.enhance.Remove(enhanceTID);
                        });
                    }
                }
                GUILayout.EndVertical();
            }
        }

        // ---------------------------------------------------------------------
        private void LoadWeaponData(int weaponTID)
        {
            // Called only from OnSwitch, so DataWeapon matches the weapon that was current when
            // the panel opened.
            DataWeapon = JsonDataManager.FindWeaponDataClone(weaponTID);
        }

        private void SetTitleString()
        {
            WeaponManageString = JsonDataManager.FindStringClone("WeaponManage");
            WeaponPassiveString = JsonDataManager.FindStringClone("WeaponPassive");
            WeaponEnhanceString = JsonDataManager.FindStringClone("WeaponEnhance");
        }

        private void SetWeaponPassiveNameString()
        {
            // When the weapon has no passives, the previous cache is left unchanged.
            if (DataWeapon.WeaponPassives != null)
            {
                // Cleared first because Dictionary.Add throws on a key that is already present.
                weaponPassiveNameString.Clear();
                for (int i = 0; i < DataWeapon.WeaponPassives.Length; i++)
                {
                    int enumValue = BitConvert.Enum32ToInt<WeaponPassiveNames>(DataWeapon.WeaponPassives[i]);
                    // The name includes the stored level, so it becomes stale after a level up
                    // until the cache is rebuilt.
                    int passiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(enumValue);
                    string text = StringGetter.GetWeaponPassiveName(enumValue, passiveLevel);
                    weaponPassiveNameString.Add(enumValue, text);
                }
            }
        }

        private void SetWeaponPassiveDescString()
        {
            if (DataWeapon.WeaponPassives != null)
            {
                weaponPassiveDescString.Clear();
                for (int i = 0; i < DataWeapon.WeaponPassives.Length; i++)
                {
                    int enumValue = BitConvert.Enum32ToInt<WeaponPassiveNames>(DataWeapon.WeaponPassives[i]);
                    int passiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(enumValue);
                    string text = StringGetter.GetWeaponPassiveDesc(enumValue, passiveLevel);
                    weaponPassiveDescString.Add(enumValue, text);
                }
            }
        }

        private void SetWeaponEnhanceNameString()
        {
            if (DataWeapon.WeaponEnhances != null)
            {
                weaponEnhanceNameString.Clear();
                for (int i = 0; i < DataWeapon.WeaponEnhances.Length; i++)
                {
                    // Each enhance entry adds five consecutive keys: base value b yields b..b+4,
                    // so 100 gives 100–104. Entries whose ranges overlap would make Add throw.
                    for (int j = 0; j < 5; j++)
                    {
                        int enumValue = BitConvert.Enum32ToInt<EnhanceNames>(DataWeapon.WeaponEnhances[i]) + j;
                        string text = StringGetter.GetEnhanceName(enumValue);
                        weaponEnhanceNameString.Add(enumValue, text);
                    }
                }
            }
        }

        private void SetWeaponEnhanceDescString()
        {
            if (DataWeapon.WeaponEnhances != null)
            {
                weaponEnhanceDescString.Clear();
                for (int i = 0; i < DataWeapon.WeaponEnhances.Length; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        int enumValue = BitConvert.Enum32ToInt<EnhanceNames>(DataWeapon.WeaponEnhances[i]) + j;
                        // Descriptions always use level 1, unlike the passive descriptions.
                        string text = StringGetter.GetEnhanceDesc(enumValue, 1);
                        weaponEnhanceDescString.Add(enumValue, text);
                    }
                }
            }
        }

    }
}
