/// <summary>
/// The local robot's logins: its UDP port on the robot gate (from the settings), its user id on
/// the simulator server, and the referee server's address, which it gives the robot gate.
/// </summary>
public class LoginManager
{
    static LoginManager m_ins;

    public int RobotUdpPort;

    /// <summary>
    /// The user id this client has on the simulator server (101-120); objects of this user are the
    /// local player's.
    /// </summary>
    public int SimulatorNetworkUserID;

    LoginManager()
    {
        RobotUdpPort = ConfigManager.Instance.RobotUdpPort;
        SetServerIPEevent ev = new SetServerIPEevent();
        ev.IpAddress = ConfigManager.Instance.ServerIP;
        ThreadPool.RMRobotGateLoop.PostEvent(ev);
    }

    public static LoginManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new LoginManager();
            }
            return m_ins;
        }
    }
}
