/*
 * Tracks which tutorials the player has completed, as serializable save data. Each tutorial's JSON
 * data decides where it is recorded: ordinary tutorials go in MyData as TID to true, and
 * per-character ones go in one of four lists picked from the last digit of the character TID (1 to
 * 4). Adding or removing a per-character entry, or newly completing an ordinary one, saves the
 * game and sends a TUTORIAL_COMPLETED event. Completing an ordinary tutorial also checks whether
 * the prologue is now done. Lookups by TutorialNames use the current character from GameApp.data.
 */
using System.Collections.Generic;

namespace ObmeRix.Data.Game
{
    [System.Serializable]
    public class GameDataTutorial
    {
        /// <summary>
        /// Set once EnterHankRoom is completed. No method here sets it back to false, including
        /// Clear and Remove; only CreateDefault builds a new object with it false.
        /// </summary>
        public bool IsCompletePrologue;

        /// <summary>
        /// Ordinary tutorials by TID, where true means completed.
        /// </summary>
        public Dictionary<int, bool> MyData = new Dictionary<int, bool>();
        /// <summary>
        /// Per-character completions. The list is chosen by characterTID % 10, so Player1Tutorials
        /// holds characters whose TID ends in 1.
        /// </summary>
        public List<int> Player1Tutorials = new List<int>();
        public List<int> Player2Tutorials = new List<int>();
        public List<int> Player3Tutorials = new List<int>();
        public List<int> Player4Tutorials = new List<int>();

        //==========================================================================
        // 기능 - 튜토리얼 추가
        //==========================================================================
        public void Add(TutorialNames tutorialName)
        {
            int tutorialTID = BitConvert.Enum32ToInt<TutorialNames>(tutorialName);
            // Passes the current character even for ordinary tutorials, where the character is
            // ignored.
            int currentCharacterTID = GameApp.data.character.CurrentCharacterTID;
            Add(tutorialTID, currentCharacterTID);
        }

        private void Add(int tutorialTID)
        {
            int currentCharacterTID = GameApp.data.character.CurrentCharacterTID;
            Add(tutorialTID, currentCharacterTID);
        }

        private void Add(int tutorialTID, int characterTID)
        {
            TutorialData data = JsonDataManager.FindTutorialDataClone(tutorialTID);
            // Unknown TIDs and data named None are skipped, which also filters out the None value
            // during CompleteAll.
            if (data == null || (TutorialNames)data.Name == TutorialNames.None)
            {
                return;
            }

            if (data.PerCharacter == true)
            {
                AddWithCharacter(tutorialTID, characterTID);
                return;
            }

            AddTutorial(tutorialTID);
        }

        /// <summary> 캐릭터별 튜토리얼에 추가합니다. </summary>
        private void AddWithCharacter(int tutorialTID, int characterTID)
        {
            // For example, characterTID 1023 gives remainder 3 and uses Player3Tutorials. Any
            // other remainder, including those from negative TIDs, records nothing.
            int remainder = characterTID % 10;

            if (remainder == 1 && Player1Tutorials.Contains(tutorialTID) == false)
            {
                Player1Tutorials.Add(tutorialTID);
            }
            else if (remainder == 2 && Player2Tutorials.Contains(tutorialTID) == false)
            {
                Player2Tutorials.Add(tutorialTID);
            }
            else if (remainder == 3 && Player3Tutorials.Contains(tutorialTID) == false)
            {
                Player3Tutorials.Add(tutorialTID);
            }
            else if (remainder == 4 && Player4Tutorials.Contains(tutorialTID) == false)
            {
                Player4Tutorials.Add(tutorialTID);
            }
            else
            {
                // Reached when the remainder is not 1 to 4 or the tutorial is already in that
                // list, so duplicates cause no save or event.
                return;
            }

            TutorialNames tutorial = BitConvert.IntToEnum32<TutorialNames>(tutorialTID);
            CharacterNames character = BitConvert.IntToEnum32<CharacterNames>(characterTID);

            // The game is saved for each new per-character entry, so bulk completion saves once
            // per entry.
            GameApp.SaveGameData();
            GlobalEvent<TutorialNames>.Send(GlobalEventType.TUTORIAL_COMPLETED, tutorial);
        }

        /// <summary> 일반 튜토리얼에 추가합니다. </summary>
        private void AddTutorial(int tutorialTID)
        {
            // Covers both a missing key and a stored false. An existing true returns early without
            // saving or sending the event.
            if (MyData.ContainsKey(tutorialTID) == false)
            {
                MyData.Add(tutorialTID, true);
            }
            else
            {
                if (MyData[tutorialTID])
                {
                    return;
                }

                MyData[tutorialTID] = true;
            }

            TutorialNames tutorial = BitConvert.IntToEnum32<TutorialNames>(tutorialTID);

            GameApp.SaveGameData();
            GlobalEvent<TutorialNames>.Send(GlobalEventType.TUTORIAL_COMPLETED, tutorial);
            // Only ordinary completions reach the prologue check, so per-character additions never
            // set IsCompletePrologue.
            CheckCompletedPrologue();
        }

        //==========================================================================
        // 기능 - 튜토리얼 제거
        //==========================================================================
        public void Remove(TutorialNames tutorialName)
        {
            int tutorialTID = BitConvert.Enum32ToInt<TutorialNames>(tutorialName);
            int currentCharacterTID = GameApp.data.character.CurrentCharacterTID;
            Remove(tutorialTID, currentCharacterTID);
        }

        private void Remove(int tutorialTID, int characterTID)
        {
            // Per-character tutorials go to the list for this character. Ordinary entries are
            // removed from MyData without a save, without an event and without resetting
            // IsCompletePrologue.
            TutorialData data = JsonDataManager.FindTutorialDataClone(tutorialTID);
            if (data.PerCharacter == true)
            {
                RemoveWithCharacter(tutorialTID, characterTID);
                return;
            }

            if (MyData.ContainsKey(tutorialTID))
            {
                MyData.Remove(tutorialTID);
            }
        }

        private void RemoveWithCharacter(int tutorialTID, int characterTID)
        {
            int remainder = characterTID % 10;

            if (remainder == 1 && Player1Tutorials.Contains(tutorialTID))
            {
                Player1Tutorials.Remove(tutorialTID);
            }
            else if (remainder == 2 && Player2Tutorials.Contains(tutorialTID))
            {
                Player2Tutorials.Remove(tutorialTID);
            }
            else if (remainder == 3 && Player3Tutorials.Contains(tutorialTID))
            {
                Player3Tutorials.Remove(tutorialTID);
            }
            else if (remainder == 4 && Player4Tutorials.Contains(tutorialTID))
            {
                Player4Tutorials.Remove(tutorialTID);
            }
            else
            {
                return;
            }

            TutorialNames tutorial = BitConvert.IntToEnum32<TutorialNames>(tutorialTID);
            CharacterNames character = BitConvert.IntToEnum32<CharacterNames>(characterTID);

            GameApp.SaveGameData();
            // Sends the same event type used for completion, so listeners receive it on removal
            // too.
            GlobalEvent<TutorialNames>.Send(GlobalEventType.TUTORIAL_COMPLETED, tutorial);
        }

        //==========================================================================
        // 기능 - 초기화
        //==========================================================================
        public void CompleteAll()
        {
            // Sends every TutorialNames value through the private Add using the current character.
            // Each new entry saves the game and sends its own event.
            TutorialNames[] values = EnumEx.GetValues<TutorialNames>();
            for (int i = 0; i < values.Length; i++)
            {
                int tutorialTID = BitConvert.Enum32ToInt<TutorialNames>(values[i]);
                Add(tutorialTID);
            }
        }

        public void Clear()
        {
            // IsCompletePrologue is left untouched, so a completed prologue stays marked after
            // clearing.
            MyData.Clear();
            Player1Tutorials.Clear();
            Player2Tutorials.Clear();
            Player3Tutorials.Clear();
            Player4Tutorials.Clear();
        }

        /// <summary> 튜토리얼 진행이 되었는지 확인합니다. </summary>
        public bool CheckCompleted(TutorialNames tutorialName)
        {
            int tutorialTID = BitConvert.Enum32ToInt<TutorialNames>(tutorialName);
            TutorialData data = JsonDataManager.FindTutorialDataClone(tutorialTID);
            // Per-character tutorials are checked for the current character, and ordinary ones
            // need a MyData entry set to true.
            if (data.PerCharacter == true)
            {
                int currentCharacterTID = GameApp.data.character.CurrentCharacterTID;
                return CheckCompletedWithCharacter(tutorialTID, currentCharacterTID);
            }

            return MyData.ContainsKey(tutorialTID) && MyData[tutorialTID];
        }

        public bool CheckCompletedWithCharacter(int tutorialTID, int characterTID)
        {
            // Uses the same remainder rule as AddWithCharacter, and any remainder outside 1 to 4
            // returns false.
            int remainder = characterTID % 10;

            if (remainder == 1)
            {
                if (Player1Tutorials.Contains(tutorialTID))
                {
                    return true;
                }
            }
            else if (remainder == 2)
            {
                if (Player2Tutorials.Contains(tutorialTID))
                {
                    return true;
                }
            }
            else if (remainder == 3)
            {
                if (Player3Tutorials.Contains(tutorialTID))
                {
                    return true;
                }
            }
            else if (remainder == 4)
            {
                if (Player4Tutorials.Contains(tutorialTID))
                {
                    return true;
                }
            }

            return false;
        }

        private void CheckCompletedPrologue()
        {
            // Only flips the flag from false to true, once CheckCompleted reports EnterHankRoom as
            // done.
            if (IsCompletePrologue == true)
            {
                return;
            }

            if (CheckCompleted(TutorialNames.EnterHankRoom) == false)
            {
                return;
            }

            IsCompletePrologue = true;
        }

        public void CompleteAllPrologue()
        {
            // Each of these bulk methods records every tutorial in its table under the current
            // character and skips ones already recorded.
            TutorialData[] datas = JsonDataManager.GetPrologueTutorialData();
            for (int i = 0; i < datas.Length; i++)
            {
                Add(datas[i].TID);
            }
        }

        public void CompleteAllPerCharacter()
        {
            TutorialData[] datas = JsonDataManager.GetPerCharacterTutorialData();
            for (int i = 0; i < datas.Length; i++)
            {
                Add(datas[i].TID);
            }
        }

        public void CompleteAllCommon()
        {
            TutorialData[] datas = JsonDataManager.GetCommonTutorialData();
            for (int i = 0; i < datas.Length; i++)
            {
                Add(datas[i].TID);
            }
        }

        public static GameDataTutorial CreateDefault()
        {
            // Starts with no completions and the prologue flag false.
            return new GameDataTutorial
            {
                MyData = new Dictionary<int, bool>(),
                Player1Tutorials = new List<int>(),
                Player2Tutorials = new List<int>(),
                Player3Tutorials = new List<int>(),
                Player4Tutorials = new List<int>(),
                IsCompletePrologue = false,
            };
        }
    }
}
