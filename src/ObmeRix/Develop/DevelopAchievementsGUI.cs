/*
 * Draws a debug window that lists each achievement after the first enum value as a toggle button
 * in a three-column grid inside a scroll view, plus two buttons that grant or clear all
 * achievements at once. The enum values are read once in Initialize and cached; each draw then
 * reads the current achievement set to choose every button's label and action.
 */
using UnityEngine;

namespace ObmeRix.Develop {
    public class DevelopAchievementsGUI : XDevelopGUI {
        private GameAchievements[] _achievements;
        protected override DevelopGUINames Name {
            get {
                return DevelopGUINames.Achievements;
            }
        }

        protected override void Initialize() {
            _achievements = EnumEx.GetValues<GameAchievements>();
        }

        protected override void ShowWindow(int windowID) {
            base.ShowWindow(windowID);

            TitleLabel("[도전과제]", Color.yellow, false, true);

            Button(string.Format("<b>모든 도전과제 완료하기</b>"), GameApp.data.achievements.AddAll, false, true);
            Button(string.Format("<b>모든 도전과제 초기화하기</b>"), GameApp.data.achievements.Clear, false, true);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            ShowAchievements();
            GUILayout.EndScrollView();
        }

        private void ShowAchievements() {
            GUILayout.BeginVertical("Box");

            // currentColumn counts shown buttons from zero; a row opens when it is a multiple of
            // three and closes on the third button of the row. With seven buttons the rows close
            // after the third and sixth, the seventh opens a row that layoutUnclosed remembers,
            // and the check after the loop closes it so Begin and End calls stay paired.
            bool layoutUnclosed = false;
            int maxColumn = 3;
            int currentColumn = 0;

            // None(0번) 제외
            for (int i = 1; i < _achievements.Length; i++) {
                if (currentColumn % maxColumn == 0) {
                    GUILayout.BeginHorizontal();
                    layoutUnclosed = true;
                }

                ShowButton(_achievements[i]);

                if (currentColumn % maxColumn == maxColumn - 1) {
                    GUILayout.EndHorizontal();
                    layoutUnclosed = false;
                }
                currentColumn++;
            }

            if (layoutUnclosed) {
                GUILayout.EndHorizontal();
            }

            GUILayout.EndVertical();
        }

        private void ShowButton(GameAchievements achievementName) {
            // Each button toggles its achievement: a missing one gets an add action, an owned one
            // gets a remove action and a highlighted label.
            if (!GameApp.data.achievements.Contains(achievementName)) {
                Button(string.Format($"<b>{achievementName}</b>\n도전과제 완료하기"), () => {
                    GameApp.data.achievements.Add(achievementName);
                }, 250f, 50f);
            } else {
                Button(string.Format($"<b>{achievementName.ToSelectString()}</b>\n도전과제 초기화하기"), () => {
                    GameApp.data.achievements.Remove(achievementName);
                }, 250f, 50f);
            }
        }
    }
}
