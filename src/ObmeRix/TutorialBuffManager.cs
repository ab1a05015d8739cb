/*
 * Handles tutorial buffs for many tutorials from one component. Each serializable TutorialBuff
 * entry holds a tutorial name, three buff lists and string mirrors of them. When the player
 * spawns, every entry whose tutorial is not completed has its NotComplete list added. When a
 * tutorial is completed, each entry with that name adds its Complete list and removes its
 * Complete-remove list.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// One tutorial's buff rules. Because it is a struct, EnumToString and StringToEnum change the
    /// stored entry only when called on the array element itself, not on a copy in a local.
    /// </summary>
    [System.Serializable]
    public struct TutorialBuff
    {
        public void EnumToString()
        {
            NameString = Name.ToString();

            if (NotCompleteAddBuff != null)
            {
                // Each string array is rebuilt at its enum array's length; a null enum array
                // leaves its string array untouched.
                NotCompleteAddBuffString = new string[NotCompleteAddBuff.Length];
                for (int i = 0; i < NotCompleteAddBuff.Length; i++)
                {
                    NotCompleteAddBuffString[i] = NotCompleteAddBuff[i].ToString();
                }
            }
            if (CompleteAddBuff != null)
            {
                CompleteAddBuffString = new string[CompleteAddBuff.Length];
                for (int i = 0; i < CompleteAddBuff.Length; i++)
                {
                    CompleteAddBuffString[i] = CompleteAddBuff[i].ToString();
                }
            }
            if (CompleteRemoveBuff != null)
            {
                CompleteRemoveBuffString = new string[CompleteRemoveBuff.Length];
                for (int i = 0; i < CompleteRemoveBuff.Length; i++)
                {
                    CompleteRemoveBuffString[i] = CompleteRemoveBuff[i].ToString();
                }
            }
        }

        public void StringToEnum()
        {
            // An empty name string, or one that converts to None, keeps the current Name.
            if (!string.IsNullOrEmpty(NameString))
            {
                TutorialNames tutorial = EnumConverter.ConvertToTutorial(NameString);
                if (tutorial != TutorialNames.None)
                {
                    Name = tutorial;
                }
            }

            if (NotCompleteAddBuffString != null)
            {
                // Arrays are rebuilt at the string length. A string that converts to None leaves
                // its slot at the default 0, which the add and remove loops treat as the end of
                // the list. For example, strings X, Y, Z where Y converts to None give {X, 0, Z},
                // so only X is applied.
                NotCompleteAddBuff = new BuffNames[NotCompleteAddBuffString.Length];
                for (int i = 0; i < NotCompleteAddBuffString.Length; i++)
                {
                    var n = EnumConverter.ConvertToBuff(NotCompleteAddBuffString[i]);
                    if (n != BuffNames.None)
                    {
                        NotCompleteAddBuff[i] = n;
                    }
                }
            }

            if (CompleteAddBuffString != null)
            {
                CompleteAddBuff = new BuffNames[CompleteAddBuffString.Length];
                for (int i = 0; i < CompleteAddBuffString.Length; i++)
                {
                    var n = EnumConverter.ConvertToBuff(CompleteAddBuffString[i]);
                    if (n != BuffNames.None)
                    {
                        CompleteAddBuff[i] = n;
                    }
                }
            }

            if (CompleteRemoveBuffString != null)
            {
                CompleteRemoveBuff = new BuffNames[CompleteRemoveBuffString.Length];
                for (int i = 0; i < CompleteRemoveBuffString.Length; i++)
                {
                    var n = EnumConverter.ConvertToBuff(CompleteRemoveBuffString[i]);
                    if (n != BuffNames.None)
                    {
                        CompleteRemoveBuff[i] = n;
                    }
                }
            }
        }

        public TutorialNames Name;

        public BuffNames[] NotCompleteAddBuff;
        public BuffNames[] CompleteAddBuff;
        public BuffNames[] CompleteRemoveBuff;

        public string NameString;
        public string[] NotCompleteAddBuffString;
        public string[] CompleteAddBuffString;
        public string[] CompleteRemoveBuffString;
    }

    public class TutorialBuffManager : XBehaviour
    {
        // 변수들.
        public TutorialBuff[] TutorialBuffs;

        PlayerCharacter m_player;

        /// <summary>
        /// 전역 이벤트를 등록
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<TutorialNames>.Register(GlobalEventType.TUTORIAL_COMPLETED, OnTutorialCompleted);
        }

        /// <summary>
        /// 전역 이벤트를 등록 해제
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
            // A null TutorialBuffs array means no entries and no buffs.
            if (TutorialBuffs != null)
            {
                for (int i = 0; i < TutorialBuffs.Length; i++)
                {
                    if (!GameApp.data.tutorial.CheckCompleted(TutorialBuffs[i].Name))
                    {
                        AddBuff(TutorialBuffs[i].NotCompleteAddBuff);
                    }
                }
            }
        }

        /// <summary>
        /// 튜토리얼이 완료되었을 때 호출됩니다.
        /// </summary>
        void OnTutorialCompleted(TutorialNames tutorialName)
        {
            if (TutorialBuffs != null)
            {
                for (int i = 0; i < TutorialBuffs.Length; i++)
                {
                    // Every entry with a matching name is applied, so duplicate entries for one
                    // tutorial each add and remove their own lists.
                    if (TutorialBuffs[i].Name == tutorialName)
                    {
                        AddBuff(TutorialBuffs[i].CompleteAddBuff);
                        RemoveBuff(TutorialBuffs[i].CompleteRemoveBuff);
                    }
                }
            }
        }

        /// <summary>
        /// 버프를 추가합니다.
        /// </summary>
        void AddBuff(BuffNames[] buffNames)
        {
            // As in RemoveBuff, with no player nothing is applied, and each list stops at its
            // first 0 entry.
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

                CharacterManager.playerCharacter.buffSystem.Insert(buffNames[i]);
            }
        }

        /// <summary>
        /// 버프를 제거합니다.
        /// </summary>
        void RemoveBuff(BuffNames[] buffNames)
        {
            if (CharacterManager.playerCharacter != null)
            {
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
}
