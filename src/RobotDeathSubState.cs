/// <summary>
/// Death sub-states of a robot (RobotStatus.deathSubState), as DeathMaskMgr reads them.
/// </summary>
public static class RobotDeathSubState
{
    public const int ROBOT_SUB_DEATH_RELIVING = 5;
    public const int ROBOT_SUB_DEATH_WAIT_RELIVE = 6;
    public const int ROBOT_SUB_DEATH_CAN_NOT_RELIVE = 7;
    public const int ROBOT_SUB_DEATH_NO_REPAIR = 8;
}
