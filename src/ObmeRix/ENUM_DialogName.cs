namespace ObmeRix
{
    public enum DialogNames
    {
        /// <summary>
        /// None is implicitly 0, and the dialogs follow as 1 (SelectCore) to 19 (GameResult) in
        /// declaration order, so inserting one renumbers every later dialog.
        /// </summary>
        None,

        // # INGAME
        SelectCore,                             // # 코어 강화 옵션 창
        UpgradeCore,                            // # 강화된 코어 선택 창
        EnhanceCore,                            // # 코어 강화 결과 창
        SelectWeaponEnhance,                    // # 무기 강화 선택 창
        SelectWeaponPassive,                    // # 무기 패시브 선택 창
        /// <summary>
        /// Information (6) and Pause (7) share names with CommandNames members that hold 13 and 12.
        /// </summary>
        Information,                            // # 무기 및 장착 패널 창
        Pause,                                  // # 퍼즈 및 설정 창
        CharacterTrait,                         // # 캐릭터 특성 창
        Trade,                                  // # 캐릭터 거래 창
        RiskLevel,                              // # 위험도 선택
        Setting,                                // # 설정 창
        UncleMaxCooking,                        // # 엉클 막스의 요리 창
        Affinity,                               // # 친밀도 정보창
        StartWeaponEnhance,                     // # 강화할 무기 선택 창
        Difficulty,                             // # 난이도 조절 창
        BluePrint,                              // # 연구원 도면 창
        Researcher,                             // # 연구원 창
        SelectSaveSlot,                         // # 저장슬롯 선택 창
        GameResult,                             // # 게임 결과 창
    }
}
