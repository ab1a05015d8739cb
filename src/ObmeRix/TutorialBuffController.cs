/*
 * Grants and removes player buffs tied to one tutorial. When the player character spawns and that
 * tutorial is not completed, the NotComplete add list is applied. When the tutorial-completed
 * event names this tutorial, the Complete add list is applied and then the Complete remove list is
 * removed. String arrays mirror the enum fields through EnumToString and StringToEnum.
 */
namespace ObmeRix
{
    public class TutorialBuffController : XBehaviour
    {
        // 변수들.
        public TutorialNames Name;
        public string NameString;

        /// <summary>
        /// Each list is walked in order and stops at the first entry whose value is 0, so a 0 entry
        /// marks the end of the used part.
        /// </summary>
        public BuffNames[] NotCompleteAddBuff;
        public BuffNames[] CompleteAddBuff;
        public BuffNames[] CompleteRemoveBuff;
        /// <summary>
        /// String mirrors of the enum arrays above, index for index.
        /// </summary>
        public string[] NotCompleteAddBuffString;
        public string[] CompleteAddBuffString;
        public string[] CompleteRemoveBuffString;

        /// <summary>
        /// 이름을 설정.
        /// </summary>
        public override void AutoNaming()
        {
            // 이름을 만들지 않습니다.
        }

        /// <summary>
        /// 변수들을 설정.
        /// </summary>
        public override void AutoSetting()
        {
            // Here the enums are the source; StringToEnum converts in the other direction.
            EnumToString();
        }

        /// <summary>
        /// 이넘 형을 문자열로 변환합니다.
        /// </summary>
        public void EnumToString()
        {
            NameString = Name.ToString();

            // A null enum array leaves its string array as it was.
            if (NotCompleteAddBuff != null)
            {
                NotCompleteAddBuffString = NotCompleteAddBuff.GetStringArray<BuffNames>();
            }

            if (CompleteAddBuff != null)
            {
                CompleteAddBuffString = CompleteAddBuff.GetStringArray<BuffNames>();
            }

            if (CompleteRemoveBuff != null)
            {
                CompleteRemoveBuffString = CompleteRemoveBuff.GetStringArray<BuffNames>();
            }
        }

        /// <summary>
        /// 문자열을 이넘 형으로 변환합니다.
        /// </summary>
        public void StringToEnum()
        {
            EnumConverter.ConvertTo<TutorialNames>(ref Name, NameString);

            EnumConverter.ConvertTo<BuffNames>(ref NotCompleteAddBuff, NotCompleteAddBuffString);
            EnumConverter.ConvertTo<BuffNames>(ref CompleteAddBuff, CompleteAddBuffString);
            EnumConverter.ConvertTo<BuffNames>(ref CompleteRemoveBuff, CompleteRemoveBuffString);
        }

        /// <summary>
        /// 전역 이벤트를 등록.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<TutorialNames>.Register(GlobalEventType.TUTORIAL_COMPLETED, OnTutorialCompleted);
        }

        /// <summary>
        /// 전역 이벤트를 등록 해제.
        /// </summary>
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<TutorialNames>.Unregister(GlobalEventType.TUTORIAL_COMPLETED, OnTutorialCompleted);
        }

        /// <summary>
        /// 플레이어가 생성될 때 호출됩니다.
        /// </summary>
        void OnPlayerCharacterSpawned()
        {
            // Only players who have not completed the tutorial get the NotComplete buffs when they
            // spawn.
            if (!GameApp.data.tutorial.CheckCompleted(Name))
            {
                AddBuff(NotCompleteAddBuff);
            }
        }

        /// <summary>
        /// 튜토리얼이 완료되었을 때 호출됩니다.
        /// </summary>
        void OnTutorialCompleted(TutorialNames tutorialName)
        {
            // The event is sent for every tutorial, and each controller reacts only to its own
            // name.
            if (Name == tutorialName)
            {
                // Adding runs before removing.
                AddBuff(CompleteAddBuff);
                RemoveBuff(CompleteRemoveBuff);
            }
        }

        /// <summary>
        /// 버프를 추가합니다.
        /// </summary>
        void AddBuff(BuffNames[] buffNames)
        {
            // Without a spawned player nothing is applied, and the buffs are not kept for later.
            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            for (int i = 0; i < buffNames.Length; ++i)
            {
                // An enum compares with the literal 0 without a cast. With {A, 0, B}, only A is
                // applied.
                if (buffNames[i] == 0)
                {
                    break;
                }

                CharacterManager.playerCharacter.buffSystem.Insert(buffNames[i]);
            }
        }

        /// <summary>
        /// 버프를 제거합니다.
        /// </summary>
        void RemoveBuff(BuffNames[] buffNames)
        {
            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            for (int i = 0; i < buffNames.Length; ++i)
            {
                if (buffNames[i] == 0)
                {
                    break;
                }

                CharacterManager.playerCharacter.buffSystem.Remove(buffNames[i]);
            }
        }
    }
}
