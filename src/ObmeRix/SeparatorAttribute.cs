using UnityEngine;

namespace ObmeRix
{
    //
    // 인스펙터에서 필드 묶음 앞에 구분선과 제목을 그립니다.
    //
    public class SeparatorAttribute : PropertyAttribute
    {
        /// <summary>
        /// Heading text drawn above the grouped fields.
        /// </summary>
        public readonly string Title;

        public SeparatorAttribute(string title)
        {
            Title = title;
        }
    }
}
