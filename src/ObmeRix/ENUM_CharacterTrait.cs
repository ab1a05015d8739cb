namespace ObmeRix
{
    public enum CharacterTraitTypes
    {
        None = 0,
        /// <summary>
        /// Values are implicit: Attack 1, Defense 2, Tech 3, Assist 4.
        /// </summary>
        Attack,     // 어택   (공격)
        Defense,    // 디펜스 (방어)
        Tech,       // 테크   (스킬)
        Assist,     // 어시스 (어시스트-주로 UI나 Control 제어처럼 게임 자체에 관련된 것)
    }
}
