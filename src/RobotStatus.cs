/// <summary>
/// State of one robot as RobotStatusNotify and FirstSync report it.
/// </summary>
public class RobotStatus
{
    public bool connState;
    public bool joinState;
    public bool survivalState;
    public int deathSubState;
    public bool wifiWeak;
    public bool moduleOnline;
    public bool batteryLow;
    public bool idConflict;
}
