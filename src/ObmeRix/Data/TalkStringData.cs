/*
 * Stores one NPC talk line with its text in each language and the NPC, stage, tutorial, completion
 * and affinity filters that select it. Check tests a row against the current context, and
 * GetString picks the text for the configured language. ParseData does nothing, so TID comes
 * straight from the loaded data.
 */
using System;

namespace ObmeRix.Data
{
    /// <summary>
    /// NPC 대화 문자열. 같은 조건(NPC, 스테이지, 튜토리얼, 완료 여부, 호감도)의 대화는 테이블 순서대로 이어집니다.
    /// 호감도는 그 호감도부터 쓰는 대화입니다. (가장 높은 호감도의 대화를 씁니다.)
    /// </summary>
    [Serializable]
    public class TalkStringData : IData<int>
    {
        public int TID;
        public NpcNames Npc;
        public StageNames Stage;                        // None : 모든 스테이지
        public TutorialNames Tutorial;
        public bool IsComplete;
        public int Affinity;                            // 이 호감도 이상에서 쓰는 대화

        public SpeakerNames Speaker;
        public int BubblePointIndex;                    // 말풍선이 따라가는 대상 순서

        public string Korean;
        public string English;
        public string ChineseSimplified;
        public string ChineseTraditional;
        public string Japanese;
        public string Russian;
        public string German;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
        }

        /// <summary>
        /// A row matches when its NPC, tutorial and completion flag are equal to the arguments and
        /// its Affinity is not above the given affinity. For example, a row with Affinity 30
        /// matches affinity 50 but not 20. A Stage of None then matches any stage; any other Stage
        /// must be equal.
        /// </summary>
        public bool Check(NpcNames npc, StageNames stage, TutorialNames tutorial, bool isComplete, int affinity)
        {
            if (Npc != npc || Tutorial != tutorial || IsComplete != isComplete || Affinity > affinity)
            {
                return false;
            }

            return Stage == StageNames.None || Stage == stage;
        }

        /// <summary>
        /// 설정된 언어의 대화 문자열. 그 언어의 문자열이 없다면 영어 문자열을 반환합니다.
        /// </summary>
        public string GetString()
        {
            GameLanguages language = GameLanguages.English;
            // Without GameApp.data the language stays English, so the text can still be read
            // before settings exist.
            if (GameApp.data != null)
            {
                language = GameApp.data.setting.GetLanguage();
            }

            string content;
            switch (language)
            {
                // English and any language not listed here fall to the default branch.
                case GameLanguages.Korean:
                    content = Korean;
                    break;
                case GameLanguages.ChineseSimplified:
                    content = ChineseSimplified;
                    break;
                case GameLanguages.ChineseTraditional:
                    content = ChineseTraditional;
                    break;
                case GameLanguages.Japanese:
                    content = Japanese;
                    break;
                case GameLanguages.Russian:
                    content = Russian;
                    break;
                case GameLanguages.German:
                    content = German;
                    break;
                default:
                    content = English;
                    break;
            }

            // Null and empty both count as missing. If English is also null, the line below
            // returns an empty string, so callers never get null.
            if (string.IsNullOrEmpty(content))
            {
                content = English;
            }

            return content ?? string.Empty;
        }

        public TalkStringData Clone()
        {
            return (TalkStringData)MemberwiseClone();
        }
    }
}
