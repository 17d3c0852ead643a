/// <summary>
/// Ids the worker threads register their events under; each is the EventDef id its event class uses.
/// </summary>
public static class CommandID
{
    /// <summary>
    /// Each constant is an alias of an EventDef id, so changing one here changes the event id it
    /// routes to. This one matches QuitAllThreadEvent's id.
    /// </summary>
    public const int ExitThreadEvent = EventDef.QuitAllThread;

    /// <summary>
    /// These are the robot-gate ids; LoginManager posts SetServerIPEevent to RMRobotGateLoop.
    /// </summary>
    public const int StartListenUDPEvent = EventDef.EVD_START_LISTEN_UDP;
    public const int StopListenUDPEvent = EventDef.EVD_STOP_LISTEN_UDP;
    public const int SendRefereeRobotProtoEvent = EventDef.EVD_SEND_ROBOT_PROTO;
    public const int SetServerIPEevent = EventDef.EVD_SET_SERVER_IP;
    public const int SetListenPortEvent = EventDef.EVD_SET_LISTEN_PORT;

    /// <summary>
    /// These are the simulator-server ids; the connect request goes to SimulatorLoop, and the
    /// result is handled on MainLoop.
    /// </summary>
    public const int StartConnectSimulatorServerEvent = EventDef.StartConnectSimulatorServer;
    public const int SimulatorServerConnectionResult = EventDef.SimulatorConnectionResult;
    public const int DisconnectSimulatorServer = EventDef.DisconnectSimulatorServer;
    public const int SendSimulatorServerMessage = EventDef.SendSimulatorMessage;

    /// <summary>
    /// Student PC link ids.
    /// </summary>
    public const int StudentPcTcpConnectionEvent = EventDef.StudentPcTcpConnection;
    public const int SendStudentPcProtoEvent = EventDef.SendStudentPcProto;
}
