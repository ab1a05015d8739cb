/*
 * Holds the name, grade, description and story text components for a selected buff, with a Setup
 * entry point and one setter per field.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    /// <summary> 선택한 버프의 정보 </summary>
    public class UCCookingInformation : XBehaviour
    {
        public UCBaseText Name;
        public UCBaseText Grade;
        public UCBaseText Description;
        public UCBaseText Story;

        public void Setup(int buffCount)
        {
        }

        public void SetNameText()
        {
        }

        public void SetGradeText()
        {
        }

        public void SetDescText()
        {
        }

        public void SetStoryText()
        {
        }
    }
}
