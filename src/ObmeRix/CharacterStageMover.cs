/*
 * Sends a command to move to a stage chosen by the current character. It can first wipe in-game
 * data, and it can wait before moving. Each of StageName1 to StageName4 is tied to one character,
 * and DefaultStageName covers everyone else. The String fields are text copies of those enums,
 * refreshed by AutoSetting. The move itself is a global event that carries the stage value as an
 * int.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class CharacterStageMover : XBehaviour
    {
        /// <summary>
        /// Zero moves within the same call; any other value runs the move once through a timer.
        /// </summary>
        public float DelayTimeForMoveStage;

        public bool UseRemoveIngameData;

        public bool UseMoveOnStart;

        public StageNames StageName1;
        public string StageName1String;
        public StageNames StageName2;
        public string StageName2String;
        public StageNames StageName3;
        public string StageName3String;
        public StageNames StageName4;
        public string StageName4String;

        public StageNames DefaultStageName;
        public string DefaultStageNameString;

        //---------------------------------------------------------------------~

        public override void AutoNaming()
        {
        }

        public override void AutoSetting()
        {
            // Only the enum fields decide the move. These strings are filled from the enums and
            // never feed back into them.
            StageName1String = StageName1.ToString();
            StageName2String = StageName2.ToString();
            StageName3String = StageName3.ToString();
            StageName4String = StageName4.ToString();

            DefaultStageNameString = DefaultStageName.ToString();
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (UseMoveOnStart)
            {
                MoveStage();
            }
        }

        public void MoveStage()
        {
            if (DelayTimeForMoveStage.IsZero())
            {
                MoveStageImmediately();
                return;
            }

            CoroutineNextTimer(DelayTimeForMoveStage, MoveStageImmediately);
        }

        private void MoveStageImmediately()
        {
            if (UseRemoveIngameData)
            {
                // Removal comes before the move event is sent.
                GameApp.data.RemoveIngameData();
            }

            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, GetMoveStageTID());
        }

        private int GetMoveStageTID()
        {
            // 캐릭터 이름에 따라 이동할 스테이지가 바뀝니다.

            if (CharacterNames.Kill == GameApp.data.character.CurrentCharacterName)
            {
                // Example: with Darcy selected, the first check fails and the second returns
                // StageName2.
                return BitConvert.Enum32ToInt(StageName1);
            }

            if (CharacterNames.Darcy == GameApp.data.character.CurrentCharacterName)
            {
                return BitConvert.Enum32ToInt(StageName2);
            }

            if (CharacterNames.Jenny == GameApp.data.character.CurrentCharacterName)
            {
                return BitConvert.Enum32ToInt(StageName3);
            }

            if (CharacterNames.Zett == GameApp.data.character.CurrentCharacterName)
            {
                return BitConvert.Enum32ToInt(StageName4);
            }

            // Any character other than the four checked, including an unset one, falls back here.
            return BitConvert.Enum32ToInt(DefaultStageName);
        }

    }
}
