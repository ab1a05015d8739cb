/*
 * Lists the steps of a pattern, grouped by value. The tens hold conditionals and the low hundreds
 * hold facing and chasing. The two hundreds hold movement in bands of ten, the three hundreds hold
 * attacks and reload, and 999 marks completion.
 */
namespace ObmeRix
{
    public enum PatternStepNames
    {
        None = 0,

        ConditionalGround = 10,
        ConditionalPlatform = 11,

        Face = 101,
        FaceDirectional = 102,
        ChaseGround = 103,

        Dash = 201,
        DashWithFace = 202,

        Jump = 211,
        DownJump = 212,
        UpDownJump = 213,
        JumpWithFace = 214,

        Flash = 221,
        Blink = 222,

        Rise = 231,

        // 위치를 업데이트하는 이동(TP 포함)
        PathMove = 241,

        Attack = 301,
        AttackWithFace = 302,
        AttackWithCheckArea = 303,

        Reload = 311,

        Complete = 999,
    }
}
