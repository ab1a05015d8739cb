using System;

namespace ObmeRix
{
    /// <summary>
    /// 공격 종류별로 재생할 애니메이션 이름
    /// </summary>
    [Serializable]
    public class XCharacterAttackAnimation
    {
        /// <summary>
        /// Attack type this entry applies to; AnimationName names the animation played for it.
        /// </summary>
        public CharacterAttackTypes CharacterAttack;
        public string AnimationName;
    }
}
