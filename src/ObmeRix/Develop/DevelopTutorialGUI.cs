/*
 * Draws a developer panel for marking tutorials complete or resetting them. Initialize sorts all
 * tutorial data once into prologue, per-character and common lists. ShowWindow draws the global
 * complete-all and clear buttons, then one boxed section for each group. Each section has its own
 * complete-all button and one toggle button per tutorial, laid out three to a row.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopTutorialGUI : XDevelopGUI
    {
        private readonly List<TutorialData> _prologueTutorials = new List<TutorialData>();
        private readonly List<TutorialData> _characterTutorials = new List<TutorialData>();
        private readonly List<TutorialData> _commonTutorials = new List<TutorialData>();

        protected override DevelopGUINames Name => DevelopGUINames.Tutorial;

        protected override void Initialize()
        {
            TutorialData[] datas = JsonDataManager.GetAllTutorialData();
            for (int i = 0; i < datas.Length; i++)
            {
                // IsPrologue is checked first, so a tutorial flagged both prologue and
                // per-character lands only in the prologue list.
                if (datas[i].IsPrologue)
                {
                    _prologueTutorials.Add(datas[i]);
                }
                else if (datas[i].PerCharacter)
                {
                    _characterTutorials.Add(datas[i]);
                }
                else
                {
                    _commonTutorials.Add(datas[i]);
                }
            }
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);

            TitleLabel("[튜토리얼]", Color.yellow, false, true);

            Button("<b>모든 튜토리얼 완료하기</b>", GameApp.data.tutorial.CompleteAll, false, true);
            Button("<b>모든 튜토리얼 초기화하기</b>", GameApp.data.tutorial.Clear, false, true);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            {
                ShowPrologueTutorials();
                ShowPerCharacterTutorials();
                ShowCommonTutorials();
            }
            GUILayout.EndScrollView();
        }

        private void ShowPrologueTutorials()
        {
            GUILayout.BeginVertical("Box");
            {
                TitleLabel("프롤로그 튜토리얼", Color.yellow, false, true);
                Button("<b>모든 프롤로그 튜토리얼 완료하기</b>", GameApp.data.tutorial.CompleteAllPrologue, false, true);
                ShowTutorials(_prologueTutorials);
            }
            GUILayout.EndVertical();
        }

        private void ShowPerCharacterTutorials()
        {
            GUILayout.BeginVertical("Box");
            {
                TitleLabel("캐릭터별 튜토리얼", Color.yellow, false, true);
                Button("<b>모든 캐릭터별 튜토리얼 완료하기</b>", GameApp.data.tutorial.CompleteAllPerCharacter, false, true);
                ShowTutorials(_characterTutorials);
            }
            GUILayout.EndVertical();
        }

        private void ShowCommonTutorials()
        {
            GUILayout.BeginVertical("Box");
            {
                TitleLabel("공용 튜토리얼", Color.yellow, false, true);
                Button("<b>모든 공용 튜토리얼 완료하기</b>", GameApp.data.tutorial.CompleteAllCommon, false, true);
                ShowTutorials(_commonTutorials);
            }
            GUILayout.EndVertical();
        }

        private void ShowTutorials(List<TutorialData> tutorials)
        {
            GUILayout.BeginVertical("Box");
            {
                // flag records whether a horizontal row is still open. With five tutorials, rows
                // open at n = 0 and 3 and the first closes at n = 2. The row opened at 3 is still
                // open when the loop ends, so it is closed after the loop. With six tutorials,
                // every row closes inside the loop.
                bool flag = false;
                int maxHorizontalButtonCount = 3;
                int n = 0;

                for (int i = 0; i < tutorials.Count; i++)
                {
                    if (n % maxHorizontalButtonCount == 0)
                    {
                        GUILayout.BeginHorizontal();
                        flag = true;
                    }

                    ShowButtons(tutorials[i].Name, tutorials[i].NameKr);

                    if (n % maxHorizontalButtonCount == maxHorizontalButtonCount - 1)
                    {
                        GUILayout.EndHorizontal();
                        flag = false;
                    }
                    n++;
                }

                if (flag)
                {
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndVertical();
        }

        private void ShowButtons(TutorialNames tutorialName, string tutorialNameKr)
        {
            // The button depends on the current state. An incomplete tutorial gets a complete
            // button that calls Add. A completed one gets a reset button that calls Remove, with
            // its name styled by ToSelectString. Every button is 250 by 50.
            if (GameApp.data.tutorial.CheckCompleted(tutorialName) == false)
            {
                Button(string.Format("<b>{0}</b>\n튜토리얼 완료하기", tutorialNameKr),
                    () => GameApp.data.tutorial.Add(tutorialName),
                    250, 50);
            }
            else
            {
                Button(string.Format("<b>{0}</b>\n튜토리얼 초기화하기", tutorialNameKr.ToSelectString()),
                    () => GameApp.data.tutorial.Remove(tutorialName),
                    250, 50);
            }
        }
    }
}
