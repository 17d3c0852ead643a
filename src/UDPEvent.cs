/*
 * Integer event IDs shared by all modules, grouped by module in ranges, plus the event classes of
 * the referee UDP module, each of which passes its fixed ID to the BaseEvent constructor. No two
 * IDs share a value, and all of them lie below MaxEventID. The serial-port IDs 1551–1555 are the
 * ones SerialPortManager and SerialPortThread register and post. QuitAllThread is the ID at which
 * SerialPortThread closes its port and leaves its loop.
 */
using System.Net.Sockets;
using UnityEngine;


public class EventDef
{
    //串口模块的事件
    public const int OpenSerialPort = 1551;
    public const int CloseSerialPort = 1552;
    public const int SendSerialProto = 1553;
    public const int SendRCInputStatus = 1554;
    public const int UpdateSerialPortStatus = 1555;

    //退出所有线程的事件
    public const int QuitAllThread = 1000;
    //事件ID上限
    public const int MaxEventID = 2999;

    //UI部分的事件
    public const int UIShowMessage = 502;
    public const int UILoginStatus = 503;
    public const int UIBaseDefenceStatus = 504;
    public const int ResetAllModule = 321;
    //三个重要开关被控制的事件
    public const int VideoCapture = 322;
    public const int StudentPcTcpConnection = 323;
    public const int SendStudentPcProto = 324;
    //比赛规则模块用到的事件ID
    public const int EVD_START_LISTEN_UDP = 1401;
    public const int EVD_STOP_LISTEN_UDP = 1402;
    public const int EVD_SEND_ROBOT_PROTO = 1403;
    public const int EVD_SET_SERVER_IP = 1404;
    public const int EVD_SET_LISTEN_PORT = 1405;

    // Simulator event define
    public const int StartConnectSimulatorServer = 1101;
    public const int SimulatorConnectionResult = 1102;
    public const int DisconnectSimulatorServer = 1103;
    public const int SendSimulatorMessage = 1104;

    //培训系统模块事件ID
    //发送tcp连接服务器消息
    public const int StartClientTcpConnect = 1501;
    //发送客户端TCP数据
    public const int SendClientTcpProto = 1502;
    //接收客户端TCP数据
    public const int ReceiveClientProto = 1503;
    //关闭TCP连接
    public const int CloseClientTcp = 1509;
    //客户端TCP连接成功
    public const int ConnectClientTcpSuccess = 1504;
    //客户端 TCP断开连接
    public const int DisconnectClientTcpSuccess = 1505;
    //客户端开始udp监听事件
    public const int StartClientUdpListen = 1506;
    //客户端停止udp监听事件
    public const int StopClientUdpListen = 1507;
    //客户端TCP异步回调连接请求
    public const int ClientConnectIAsyncResult = 1508;

    //视觉模块用到的事件ID
    public const int VideoOpenSerialPort = 1561;
    public const int VideoCloseSerialPort = 1562;
    public const int VideoSendSerialProto = 1563;
    public const int VideoUpdateSerialPortStatus = 1564;
    public const int VideoOpenAutoIP = 1565;

    //大厅及录制功能的事件
    public const int LobbyEnterAck = 1202;
    public const int Record_BulletShoot = 1203;
    public const int Record_SupplyDevInvoke = 1204;
    public const int Record_SaveToLoacalDisk = 1205;
}

//开始监听UDP事件
public class StartListenUDPEvent : BaseEvent
{
    public StartListenUDPEvent() : base(EventDef.EVD_START_LISTEN_UDP) { }
}

//停止监听UDP事件
public class StopListenUDPEvent : BaseEvent
{
    public StopListenUDPEvent() : base(EventDef.EVD_STOP_LISTEN_UDP) { }
}

//发送机器人协议事件
public class SendRefereeRobotProtoEvent : BaseEvent
{
    /// <summary>
    /// Every instance shares EVD_SEND_ROBOT_PROTO as its event ID. protoid, fixed at construction,
    /// tells which protocol the untyped proto object holds, alongside robot_id and robot_type.
    /// </summary>
    public readonly int protoid;
    public int robot_id;
    public int robot_type;
    public object proto;

    public SendRefereeRobotProtoEvent(int _protoid) : base(EventDef.EVD_SEND_ROBOT_PROTO)
    {
        protoid = _protoid;
    }
}

//设置服务器地址事件
public class SetServerIPEevent : BaseEvent
{
    /// <summary>
    /// Set after construction, since the constructor takes no arguments.
    /// </summary>
    public string IpAddress;
    public SetServerIPEevent() : base(EventDef.EVD_SET_SERVER_IP) { }
}

//设置监听端口事件
public class SetListenPortEvent : BaseEvent
{
    /// <summary>
    /// Also set after construction, like IpAddress above.
    /// </summary>
    public int port;
    public SetListenPortEvent() : base(EventDef.EVD_SET_LISTEN_PORT) { }
}
