using System;
using UnityEngine;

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

    int m_simulatorUserID;
    bool m_simulatorConnecting;

    LoginManager()
    {
        RobotUdpPort = ConfigManager.Instance.RobotUdpPort;
        SetServerIPEevent ev = new SetServerIPEevent();
        ev.IpAddress = ConfigManager.Instance.ServerIP;
        ThreadPool.RMRobotGateLoop.PostEvent(ev);
        INotifier notifier = new Notifier(ThreadPool.MainLoop);
        notifier.AddEvent(CommandID.SimulatorServerConnectionResult, new Action<SimulatorServerConnectionResult>(OnSimulatorConnected));
        notifier.AddEvent(ProtoDef.SimulatorLoginAck, new Action<RecvProtoEvent>(OnSimulatorLoginAck));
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

    /// <summary>
    /// In simulator mode, and until it succeeds, logs the seat (robot id) in to the simulator server
    /// the settings name; on success the seat's robot is asked for.
    /// </summary>
    public void LoginSimulator(int robotID)
    {
        if (ClientDataManager.Instance.isRMClient || SimulatorNetworkUserID != 0)
        {
            return;
        }
        // It handles the server's objects, which can come as soon as the link is up.
        SimulatorNetworkManager network = SimulatorNetworkManager.Instance;
        m_simulatorUserID = UserIDConvertor.GetSimulatorIdByRobotId(robotID);
        m_simulatorConnecting = true;
        StartConnectSimulatorServerEvent ev = new StartConnectSimulatorServerEvent();
        ev.ipAddress = ConfigManager.Instance.SimulatorServerIP;
        ev.port = ConfigManager.Instance.SimulatorServerPort;
        ThreadPool.SimulatorLoop.PostEvent(ev);
    }

    /// <summary>
    /// Answers only the connect that LoginSimulator asked for.
    /// </summary>
    void OnSimulatorConnected(SimulatorServerConnectionResult ev)
    {
        bool mine = m_simulatorConnecting;
        m_simulatorConnecting = false;
        if (mine && ev.result == 1)
        {
            SimulatorClientProto.SimulatorLoginReq req = new SimulatorClientProto.SimulatorLoginReq();
            req.UserId = m_simulatorUserID;
            SimulatorNetworkManager.Instance.Send(ProtoDef.SimulatorLoginReq, req);
        }
    }

    /// <summary>
    /// Asks for the seat's robot: the object type is its robot type (common.RobotType).
    /// </summary>
    void OnSimulatorLoginAck(RecvProtoEvent ev)
    {
        if (((SimulatorClientProto.SimulatorLoginAck)ev.proto).Result != 0)
        {
            return;
        }
        Debug.Log("Simulator Login : Success");
        SimulatorNetworkUserID = m_simulatorUserID;
        SimulatorClientProto.InstantiationReq req = new SimulatorClientProto.InstantiationReq();
        req.UserId = SimulatorNetworkUserID;
        req.ObjectType = ClientDataManager.Instance.rdata.robotType;
        req.Position = new SimulatorClientProto.Vector3();
        req.Rotation = new SimulatorClientProto.Quaternion { W = 1 };
        SimulatorNetworkManager.Instance.Send(ProtoDef.InstantiationReq, req);
    }
}
