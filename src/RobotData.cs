/// <summary>
/// A robot's referee data: its ammunition and what the referee last sent down for it.
/// </summary>
public class RobotData
{
    public int BulletNum;
    public robot_data_sync downRobotData;
}
