namespace ObmeRix
{
    // 플레이어 무기 동작 (CharacterRenderer.NoWeaponIndex 의 값)
    // 동작(궁극기, 보조 무기)이 숨긴 무기(1)는 Idle 로 돌아오면 다시 보인다. 버프가 숨긴 무기(NoWeaponTypes 2, 3)는 남는다.
    public static class PlayerWeaponAction
    {
        /// <summary>
        /// Must equal the NoWeaponIndex value it stands for.
        /// </summary>
        public const int Idle = 1;
    }
}
