namespace ObmeRix
{
    // 스팀 업적 (이름을 대문자로 바꾼 것이 업적 키)
    public enum GameAchievements
    {
        /// <summary>
        /// The key is the upper-cased member name, so Clear_AssaultLevel_5 becomes
        /// CLEAR_ASSAULTLEVEL_5. Renaming a member changes which achievement it unlocks.
        /// </summary>
        None = 0,

        // # ASSAULT LEVEL
        Clear_AssaultLevel_3,
        Clear_AssaultLevel_5,
        Clear_AssaultLevel_8,
        Clear_AssaultLevel_10,

        // # WEAPON ENHANCE
        Achieve_Chainsaw_Enhance,
        Achieve_Axe_Enhance,
        Achieve_Gun_Enhance,
        Achieve_Katana_Enhance,
        Achieve_Chainsickle_Enhance,

        // # CORE
        Obtain_All_Electric_Cores,
        Obtain_All_Ignition_Cores,
        Obtain_All_Frozen_Cores,

        // # GEAR
        GetAllGears_All_Gears,

        // # CHARACTER
        Upgrade_All_Affinity,
        Upgrade_All_CharacterPassive,
        Summon_Zira,
    }
}
