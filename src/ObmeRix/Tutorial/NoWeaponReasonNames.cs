namespace ObmeRix.Tutorial
{
    // 무기를 숨기는 이유 (CharacterRenderer.NoWeaponIndex 의 값, 높은 값이 우선)
    // CharacterRenderer.SetNoWeapon / ResetNoWeapon / CheckHigherNoWeapon 은 int 를 받는다.
    public static class NoWeaponReasonNames
    {
        /// <summary>
        /// Values are compared, higher wins; pick new values by priority.
        /// </summary>
        public const int SubWeapon = 1;     // 보조 무기 사용 중 (PlayerCharacterRenderer.SubWeaponRenderer)
    }
}
