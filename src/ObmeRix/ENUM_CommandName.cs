namespace ObmeRix
{
    /// <summary>
    /// Direction is 0, so default(CommandNames) is Direction, not None (999).
    /// </summary>
    public enum CommandNames
    {
        // # CharacterControll
        // -  플레이어의 캐릭터를 조작하기 위한 명령어
        Direction = 0,      // X / X Zero?
        DirectionUp,        // unused
        DirectionDown,      // Y: -1
        DirectionLeft,      // X: -1
        DirectionRight,     // X:  1
        Jump,
        Dash,
        Attack,             // Button X
        Skill,              // Button A
        SubWeapon,          // Button V
        Interaction,        // Button B  Interaction↔Talk
        Talk,               // Button B  Interaction↔Talk
        Pause,
        Information,        // Button Y
        Parrying,
        DownJump,
        Charge,             // Button L (Activate the left gear core)
        ChargeAttack,       // Button R (Activate the right gear core)
        ActiveGear,         // Button R Trigger = Button R + Button L
        ActiveCore,
        
        Submit,
        Submit2,
        Cancel,
        Cancel2,
        PrevPage,
        NextPage,
        Toggle,
        Reload,

        // # CharacterControll - UI
        UIDirectionUp,
        UIDirectionDown,
        UIDirectionLeft,
        UIDirectionRight,
        UIDirectionUp2,
        UIDirectionDown2,
        UIDirectionLeft2,
        UIDirectionRight2,

        // GameControll - 캐릭터 조작 명령어중 하나와 같은 값을 사용함
        DirectionUp2,
        DirectionDown2,
        DirectionLeft2,
        DirectionRight2,
        Interaction2,
        Talk2,

        // # NotUsed
        RiskTrait,          // Not Used (if satisfied, 기본으로 선택 )

        // # Select
        Select = 100,
        None = 999,         // of any commands
    }
}
