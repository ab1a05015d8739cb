/*
 * Draws a developer panel that lists the player character's stats as title and value rows.
 * OnSwitch loads a clone of all stat data once and builds the rows if a player exists. ShowWindow
 * draws the rows and, while the live-update toggle is on, rebuilds them on every pass.
 * RefreshString lists stats that differ from their default first, colored by the sign of their
 * added value, followed by stats still at their default.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopStatGUI : XDevelopGUI
    {
        /// <summary>
        /// Loaded once, on the first OnSwitch that finds it null, and reused after that.
        /// </summary>
        private StatData[] _statDatas;
        private bool _useRefreshOnUpdate;
        /// <summary>
        /// _titles and _contents are parallel lists: the same index is one row. Both are cleared
        /// and filled together in RefreshString.
        /// </summary>
        private List<string> _titles = new List<string>();
        private List<string> _contents = new List<string>();

        protected override DevelopGUINames Name => DevelopGUINames.Stat;

        protected override void OnSwitch()
        {
            base.OnSwitch();

            if (_statDatas == null)
            {
                _statDatas = JsonDataManager.GetAllStatDataClone();
            }

            if (_statDatas == null)
            {
                return;
            }

            if (_statDatas.Length == 0)
            {
                return;
            }

            Character playerCharacter = CharacterManager.playerCharacter;
            if (playerCharacter == null)
            {
                return;
            }

            RefreshString();
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);

            // When on, the rows are rebuilt on every GUI pass, not only on switching.
            _useRefreshOnUpdate = Toggle(_useRefreshOnUpdate, "실시간 업데이트", true, true);
            if (_useRefreshOnUpdate)
            {
                RefreshString();
            }

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            {
                int count = _contents.Count;
                for (int i = 0; i < count; i++)
                {
                    GUILayout.BeginHorizontal("Box");
                    {
                        TitleLabel(_titles[i], false, true);
                        TitleLabel(_contents[i], true, true);
                    }
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Makes two passes over the stat data. Stats that are None, missing from the player's stat
        /// system, or (in the first pass) at their default value are skipped. Does nothing when
        /// there is no player character.
        /// </summary>
        protected void RefreshString()
        {
            Character playerCharacter = CharacterManager.playerCharacter;
            if (playerCharacter == null)
            {
                return;
            }

            _titles.Clear();
            _contents.Clear();

            CharacterStat stat;
            float addValue;
            string statName;
            string valueString;

            for (int i = 0; i < _statDatas.Length; i++)
            {
                if (_statDatas[i].Name == StatNames.None)
                {
                    continue;
                }

                if (!playerCharacter.statSystem.ContainsKey(_statDatas[i].Name))
                {
                    continue;
                }

                stat = playerCharacter.statSystem.Find(_statDatas[i].Name);
                if (stat.IsDefaultValue)
                {
                    continue;
                }

                addValue = stat.CalculateAddValue();

                statName = StringGetter.GetStatNameWithKey(_statDatas[i].Name);
                valueString = stat.CalculateFinalValueText(addValue);

                // Only a positive added value gets ToSelectString. A zero or negative value gets
                // ToErrorString; for example, -5 is shown in the error style.
                if (addValue > 0)
                {
                    _titles.Add(statName.ToSelectString());
                }
                else
                {
                    _titles.Add(statName.ToErrorString());
                }
                _contents.Add(valueString);
            }

            // The second pass appends the stats still at their default, unstyled, with their value
            // text computed for an added value of 0.
            for (int i = 0; i < _statDatas.Length; i++)
            {
                if (_statDatas[i].Name == StatNames.None)
                {
                    continue;
                }

                if (!playerCharacter.statSystem.ContainsKey(_statDatas[i].Name))
                {
                    continue;
                }

                stat = playerCharacter.statSystem.Find(_statDatas[i].Name);
                if (!stat.IsDefaultValue)
                {
                    continue;
                }

                statName = StringGetter.GetStatNameWithKey(_statDatas[i].Name);
                valueString = stat.CalculateFinalValueText(0);

                _titles.Add(statName);
                _contents.Add(valueString);
            }
        }
    }
}
