namespace ObmeRix
{
    /// <summary>
    /// Keys for global events. Every member between NONE and INSPECTOR_GLOBAL_EVENT_TYPES gets its
    /// number from its position. Inserting, removing or reordering one therefore renumbers every
    /// member after it, and anything that keeps these as integers would then point at a different
    /// event. Add new members at the end of that run, just above INSPECTOR_GLOBAL_EVENT_TYPES.
    /// </summary>
    public enum GlobalEventType
    {
        /// <summary>
        /// NONE is 0, which is default(GlobalEventType), so a field that was never assigned reads
        /// as NONE rather than as a real event.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// This is the first implicit value, so it is 1. The next member is 2, and the count goes
        /// on by one down the list.
        /// </summary>
        PLAYER_CHARACTER_SPAWN_ANIMATION_END,
        PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START,
        PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_EVENT,
        PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_END,
        PLAYER_CHARACTER_ATTACK_ANIMATION_START,
        PLAYER_CHARACTER_ATTACK_ANIMATION_EVENT,
        PLAYER_CHARACTER_ATTACK_ANIMATION_END,
        PLAYER_CHARACTER_CHARGE_ANIMATION_START,
        PLAYER_CHARACTER_CHARGE_ANIMATION_END,
        PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_START,
        PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_END,
        PLAYER_CHARACTER_SKILL_ANIMATION_START,
        PLAYER_CHARACTER_SKILL_ANIMATION_END,
        /// <summary>
        /// SKILL_ANIMATION_EVENT is declared after SKILL_ANIMATION_END, so its value is END + 1.
        /// Moving it up to match the start, event, end order of the other groups would renumber
        /// both.
        /// </summary>
        PLAYER_CHARACTER_SKILL_ANIMATION_EVENT,
        PLAYER_CHARACTER_DASH_ANIMATION_START,
        PLAYER_CHARACTER_DASH_ANIMATION_END,
        PLAYER_CHARACTER_SUBWEAPON_ANIMATION_START,
        PLAYER_CHARACTER_SUBWEAPON_ANIMATION_END,
        PLAYER_CHARACTER_PARRYING_ANIMATION_EVENT,

        // Sound
        MASTER_VOLUME_CHANGED,
        MUSIC_VOLUME_CHANGED,
        SFX_VOLUME_CHANGED,

        PLAYER_CHARACTER_SPAWNED,
        PLAYER_CHARACTER_HEALED,
        PLAYER_CHARACTER_DAMAGED,
        PLAYER_CHARACTER_DIED,
        PLAYER_CHARACTER_RESURRECTION,
        PLAYER_CHARACTER_DESPAWNED,
        PLAYER_CHARACTER_BARRIER_RECHARGED,
        PLAYER_CHARACTER_BARRIER_DAMAGED,
        PLAYER_CHARACTER_BARRIER_BREAKED,
        PLAYER_CHARACTER_ATTACK_ENEMY,
        PLAYER_CHARACTER_POWERATTACK_ENEMY,
        PLAYER_CHARACTER_KILL_MONSTER,
        PLAYER_CHARACTER_MANA_VALUE_CHANGED,
        PLAYER_CHARACTER_EVASION,

        PLAYER_AFFINITY_CHANGED,
        PLAYER_CHARACTER_CHANGED,

        // 소환 캐릭터
        SUMMON_CHARACTER_SPAWNED,
        SUMMON_CHARACTER_HEALED,
        SUMMON_CHARACTER_DIED,

        // 아바타 캐릭터
        AVATAR_CHARACTER_SPAWNED,

        // 몬스터 캐릭터
        MONSTER_CHARACTER_SPAWNED,
        MONSTER_CHARACTER_HEALED,
        MONSTER_CHARACTER_DAMAGED,
        MONSTER_CHARACTER_DIED,
        MONSTER_CHARACTER_DESPAWNED,
        MONSTER_CHARACTER_ATTACK_ENEMY,

        // 엘리트 몬스터
        ELITE_MONSTER_CHARACTER_HEALED,
        ELITE_MONSTER_CHARACTER_DAMAGED,

        // 보스 몬스터
        BOSS_MONSTER_CHARACTER_BATTLE_READY,
        BOSS_MONSTER_CHARACTER_HEALED,
        BOSS_MONSTER_CHARACTER_DAMAGED,
        BOSS_MONSTER_CHARACTER_DIED,
        BOSS_MONSTER_CHARACTER_DESPAWNED,
        BOSS_MONSTER_PATTERN_PAHSE_CHANGED,

        // Battle
        BOSS_ROOM_STARTED,

        /// <summary> 플레이어 캐릭터 버프 추가 요청 </summary>
        PLAYER_CHARACTER_BUFF_ADDED,
        /// <summary> 플레이어 캐릭터 버프 제거 요청 </summary>
        PLAYER_CHARACTER_BUFF_REMOVED,

        /// <summary> 몬스터 캐릭터 버프 추가 </summary>
        MONSTER_CHARACTER_BUFF_ADDED,
        /// <summary> 몬스터 캐릭터 버프 제거 </summary>
        MONSTER_CHARACTER_BUFF_REMOVED,

        CAMERA_BLACK_WHITE_ENABLED,
        CAMERA_BLACK_WHITE_DISABLED,

        // Cinematic
        CINEMATIC_LETTERBOX_STARTED,
        CINEMATIC_LETTERBOX_ENDED,

        CINEMATIC_FADE_IN_STARTED,
        CINEMATIC_FADE_IN_ENDED,

        // Core
        PLAYER_CORE_ADDED,
        PLAYER_CORE_REMOVED,

        PLAYER_CORE_INFO_CHANGED,

        PLAYER_HYPER_CORE_ADDED,             // 하이퍼 코어 추가 시
        PLAYER_HYPER_CORE_REMOVED,           // 하이퍼 코어 제거 시
        PLAYER_HYPER_CORE_CHANGED,           // 하이퍼 코어 데이터 변경 시

        // Cooking
        PLAYER_COOKING_ADDED,
        PLAYER_COOKING_REMOVED,

        // Currency
        CURRENCY_UPDATED,             // 통화 업데이트한 경우
        CURRENCY_UPDATE_FAILED,       // 통화 업데이트 실패

        // Dash
        PLAYER_CHARACTER_ABILITY_DASH,

        // Dice
        PLAYER_DICE_ADDED,
        PLAYER_DICE_REMOVED,

        // Drone
        PLAYER_CHARACTER_DRONE_SELECTED,
        PLAYER_CHARACTER_DRONE_DESELECTED,
        PLAYER_CHARACTER_DRONE_WEAPON_SELECTED,
        PLAYER_CHARACTER_DRONE_WEAPON_DESELECTED,

        // Event Sequence
        EVENT_SEQEUNCE_CALLED,    // Event Sequence 실행

        // Gear
        PLAYER_GEAR_ADDED,           // Gear 추가 완료 시
        PLAYER_GEAR_REMOVED,         // Gear 제거 완료 시
        PLAYER_GEAR_LEVEL_UP,        // Gear 레벨 업
        PLAYER_GEAR_APPLIED,         // Gear 적용, 해제시 (Trigger 타입 Always용)

        PLAYER_GEAR_ACTIVE_REGISTERED, // GearActive 활성화
        PLAYER_GEAR_ACTIVE_UNREGISTERED, // GearActive 비활성화
        PLAYER_GEAR_ACTIVE_EXECUTE, // 실행할 GearActive를 알림

        // Lighting
        GLOBAL_LIGHT_INTENSITY_CHANGED,

        // Objects in Stage
        STAGE_PORT_OPERATE,         // 포트 조작 시
        CORE_SHOWCASE_OPERATE,      // 코어 진열대 조작 시
        CORE_SHOWCASE_OPERATED,     // 코어 진열대 조작 결과 알림
        TREASUREBOX_OPERATED,       // 보물상자 조작 결과 알림

        // Object
        BREAKABLE_DESTROY,

        CHARACTER_COLLIDE_WITH_WALL,          // 캐릭터가 벽과 충돌했을 때

        PROJECTILE_SPAWNED,         // 투사체 가동

        // Scene
        COMMAND_GO_TO_TITLE_SCENE,     // 타이틀 씬으로 이동 시
        COMMAND_GO_TO_RESULT_SCENE,    // 결과 씬으로 이동 시
        COMMAND_PAUSE,

        // Stack target_
        PLAYER_CHARACTER_STACK_ADDED,        // 플레이어 Stack target_ 추가 시
        PLAYER_CHARACTER_STACK_LEVELUP,      // 플레이어 Stack target_ 레벨업 시
        PLAYER_CHARACTER_STACK_REMOVED,      // 플레이어 Stack target_ 제거 시

        MONSTER_CHARACTER_STACK_ADDED,        // 몬스터 Stack target_ 추가 시
        MONSTER_CHARACTER_STACK_LEVELUP,      // 몬스터 Stack target_ 레벨업 시
        MONSTER_CHARACTER_STACK_REMOVED,      // 몬스터 Stack target_ 제거 시
        MONSTER_CHARACTER_STAT_ADDED,        // 몬스터 스탯 추가 시
        MONSTER_CHARACTER_STAT_REMOVED,      // 몬스터 스탯 제거 시
        MONSTER_CHARACTER_STAT_UPDATED,      // 몬스터 스탯 갱신 시

        PLAYER_CHARACTER_STAT_ADDED,        // 플레이어 스탯 추가 시
        PLAYER_CHARACTER_STAT_REMOVED,      // 플레이어 스탯 제거 시
        PLAYER_CHARACTER_STAT_UPDATED,         // 플레이어 스탯 갱신 시
        PROJECTILE_STAT_TIMES_UPDATE,          // 투사체 스탯 반복횟수 설정
        PROJECTILE_STAT_COUNT_AT_TIME_UPDATE,  // 투사체 스탯 생성 개수 설정

        // Stage
        GAME_STARTED,        // 게임 진행 시
        STAGE_FIRST_STARTED,       // 스테이지 시작 시
        STAGE_STARTED,       // 스테이지 시작 시
        STAGE_ENDED,         // 스테이지 종료 시

        BATTLE_STARTED,      // 전투 시작 시
        BATTLE_ENDED,        // 전투 종료 시

        STAGE_RISK_LEVEL_UP,       // Risk 레벨 업 시
        STAGE_RISK_LEVEL_DOWN,     // Risk 레벨 다운 시
        STAGE_RISK_MIN_LEVEL_UP,   // 최소 Risk 레벨 업 시
        STAGE_RISK_MIN_LEVEL_DOWN, // 최소 Risk 레벨 다운 시
        STAGE_RISK_TRAIT_ADDED,    // Risk Trait 추가 시
        STAGE_RISK_TRAIT_REMOVED,  // Risk Trait 제거 시

        DIFFICULTY_CHANGED,               // 난이도가 변경하는 경우
        MAX_DIFFICULTY_CHANGED,           // 최대 난이도가 변경하는 경우

        PLAYER_TRAIT_LEVEL_UP,            // TraitGrade 상승 시
        PLAYER_TRAIT_SET_IN_PRISET,       // 프리셋에서 실행할 Trait 설정

        // Tutorial
        TUTORIAL_COMPLETED,

        // UI Option
        OPTION_USE_JUMP_ON_DIRECTION_UP,

        // UI GamePad
        INPUT_DEVICE_CHANGED,
        INPUT_KEYBINDS_CHANGED,      // Keybinds 갱신한 경우
        INPUT_KEYBINDS_INITIALIZED,  // Keybinds 초기화한 경우

        // UI
        OPTION_CHANGE_LANGUAGE,      // UI Option 언어 변경 시

        // UI Unit Slot
        UI_UNIT_SLOT_SELECTED,          // UnitSlot이 선택 상태가 되면
        UI_UNIT_SLOT_DESELECTED,        // UnitSlot이 선택 상태가 해지되면

        // UI Weapon
        UI_DIALOG_SELECT_WEAPON_ENHANCE_CLOSED,   // WeaponEnhance UnitSlot 선택을 취소하면

        // UI Gear
        UI_GEAR_NOTICE_OPEN,                  // UI, Gear Notice 오픈
        UI_GEAR_NOTICE_CLOSED,                // UI, Gear Notice 닫기

        // UI Mission
        UI_TRADE_INFORMATION_OPEN,             // 교역 정보 UI 오픈
        UI_TRADE_INFORMATION_CLOSED,           // 교역 정보 UI 닫기
        UI_MISSION_START,                      // UI > 미션 시작 모드
        UI_MISSION_UPDATE,                     // UI > 미션 수행중
        UI_MISSION_UPDATE_WITH_ARGUMENT,       // UI > 미션 수행중, 인자 있음
        UI_MISSION_UPDATE_WITH_ARGUMENTS,      // UI > 미션 수행중, 인자 여러개
        UI_MISSION_SUCCESS,                    // UI > 미션 완료
        UI_MISSION_SUCCESS_WITH_ARGUMENTS,     // UI > 미션 완료 (인자 여러개)
        UI_MISSION_FAILURE,                    // UI > 미션 실패

        // UI HUD
        UI_APPEAR_HUD,           // 대상으로 갈 때만 HUD 표시
        UI_DISAPPEAR_HUD,        // 대상으로 갈 때만 HUD 숨김
        UI_SHOW_HUD,           // HUD 표시
        UI_HIDE_HUD,           // HUD 숨김

        // Weapon
        PLAYER_WEAPON_CHANGED,            // 플레이어 무기 변경 시

        // Weapon Passove
        PLAYER_WEAPON_PASSIVE_ADDED,            // 플레이어 Passive 무기 추가 시
        PLAYER_WEAPON_PASSIVE_REMOVED,          // 플레이어 Passive 무기 제거 시
        PLAYER_WEAPON_PASSIVE_CHANGED,          // 플레이어 Passive 무기 변경 시
        PLAYER_WEAPON_PASSIVE_LEVEL_UP,         // 플레이어 Passive 무기 레벨 업 시

        // Weapon - Enhmance
        PLAYER_WEAPON_ENHANCE_ADDED,            // 플레이어 Enhmance 무기 추가 시
        PLAYER_WEAPON_ENHANCE_REMOVED,          // 플레이어 Enhmance 무기 제거 시
        PLAYER_WEAPON_ENHANCE_LEVEL_UP,         // 플레이어 Enhance 무기 레벨 업 시

        /// <summary>
        /// The explicit 10000 ends the implicit run, which stays well under this number. C# accepts
        /// two members with the same value without any error. If that run ever grew to 10000, a
        /// name would silently share its number with this marker or with a test command.
        /// </summary>
        INSPECTOR_GLOBAL_EVENT_TYPES = 10000,

        // Text Command 10000
        COMMAND_MOVE_PREV_STAGE = 10001,      // 테스트 명령, 이전 스테이지로 이동
        COMMAND_MOVE_NEXT_STAGE = 10002,      // 테스트 명령, 다음 스테이지로 이동
        COMMAND_MOVE_CUSTOM_STAGE = 10003,    // 테스트 명령, 스테이지로 이동하기
        COMMAND_RESTART_SCENE = 10004,        // 테스트 명령, 현재 씬 재시작
        COMMAND_MOVE_BONUS_STAGE = 10005,      // 테스트 명령, 다음 스테이지에서 보너스 스테이지로 이동
    }
}
