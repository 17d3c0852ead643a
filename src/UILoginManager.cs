/*
 * Handles robot client login over the network and the UI events it raises. Start registers
 * handlers for the connect and login-ack events. Update retries a login from the robot id saved in
 * Login.bin every 3 seconds while not logged in and not in manual mode, and once logged in sends a
 * heartbeat every half second. Login caches the robot identity, saves it and opens the connection;
 * the connect handler then sends the login request, and the ack handler sets the login status,
 * reports the outcome and picks the gun type.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using LitJson;


// ui层网络消息，包括登录和权限控制
public class UIShowMessageEvent : BaseEvent
{
    public string msg;
    /// <summary>
    /// Each event class passes the same id to the base constructor and also keeps it in protoid.
    /// </summary>
    public readonly int protoid = EventDef.UIShowMessage;

    public UIShowMessageEvent() : base(EventDef.UIShowMessage) { }

    public UIShowMessageEvent(string _msg) : base(EventDef.UIShowMessage)
    {
        msg = _msg;
    }
}

public class UILoginStatusEvent : BaseEvent
{
    public string msg;
    public readonly int protoid = EventDef.UILoginStatus;

    public UILoginStatusEvent() : base(EventDef.UILoginStatus) { }

    public UILoginStatusEvent(string _msg) : base(EventDef.UILoginStatus)
    {
        msg = _msg;
    }
}

public class UIBaseDefenceStatusEvent : BaseEvent
{
    public int shieldTeamID;
    public int isShield;
    public readonly int protoid = EventDef.UIBaseDefenceStatus;

    public UIBaseDefenceStatusEvent() : base(EventDef.UIBaseDefenceStatus) { }

}


public class UILoginManager : MonoBehaviour
{
    private ClientDataManager m_data;

    private float m_time;
    private float m_heatbeatTime;

    private byte m_robotID;
    private string m_robotName;

    private INotifier notifier;

    /// <summary>
    /// When true, the timed automatic login is suppressed until a login result arrives.
    /// </summary>
    private bool m_bManual;

    //单例
    private static UILoginManager m_instance;

    public UILoginManager()
    {
        // Instance points at the most recently constructed manager.
        m_instance = this;
        m_bManual = false;
    }

    public bool Manual
    {
        set { m_bManual = value; }
        get { return m_bManual; }
    }

    public static UILoginManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Start()
    {
        notifier = new Notifier(ThreadPool.MainLoop);
        m_data = ClientDataManager.Instance;
        string loginFileName = "./Login.bin";
        if (!File.Exists(loginFileName))
        {
            // Without a saved robot id, automatic login stays off until some login result clears
            // this flag.
            m_bManual = true;
        }
        notifier.AddEvent(ProtoDef.LoginClientAck, new Action<RecvProtoEvent>(OnLoginResult));
        notifier.AddEvent(EventDef.ConnectClientTcpSuccess, new Action<ConnectClientTcpSuccssEvent>(OnConnectSuccess));
    }

    void Update()
    {
        m_time += Time.deltaTime;
        m_heatbeatTime += Time.deltaTime;
        // The timer is reset to zero rather than reduced by the interval, so any overshoot past
        // the interval is dropped.
        if (m_time >= 3)
        {
            m_time = 0;
            if (!m_bManual && m_data.LoginStatus == 0)
            {
                LoginByConfig();
            }
        }
        if (m_heatbeatTime >= 0.5f)
        {
            m_heatbeatTime = 0;
            if (m_data.LoginStatus == 1)
            {
                SendHeatBeat();
            }
        }
    }

    void OnDestroy()
    {
        if (notifier != null)
        {
            notifier.Clear();
        }
    }

    private void LoginByConfig()
    {
        string loginFileName = "./Login.bin";
        FileStream fs = File.Open(loginFileName, FileMode.Open);
        // An empty file makes ReadByte return -1, which the cast turns into 255, outside both id
        // ranges below.
        byte id = (byte)fs.ReadByte();
        fs.Close();
        string name = string.Empty;
        if (id >= 1 && id <= 6)
        {
            // Ids 1 to 6 become RED1 to RED6, and ids 11 to 16 become BLUE1 to BLUE6; for example,
            // 13 gives BLUE3.
            name = "RED" + id;
        }
        else if (id >= 11 && id <= 16)
        {
            name = "BLUE" + (id - 10);
        }
        Login(id, name);
    }

    //登录，缓存网络配置，和机器人ID、name
    public void Login(byte robotID, string robotName)
    {
        m_robotID = robotID;
        m_robotName = robotName;
        m_data.ClientIndexID = m_robotID;

        if (robotID >= 1 && robotID <= 6)
        {
            m_data.ClientTeamID = 1;
        }
        else if (robotID >= 11 && robotID <= 16)
        {
            m_data.ClientTeamID = 2;
        }
        //40是基准值
        m_data.ClientUserID = (byte)(UserID.CLIENT0 + m_robotID);
        m_data.rdata = m_data.robotsData[robotID];
        m_data.rdata.robotID = robotID;
        string loginFileName = "./Login.bin";
        //缓存上次登陆选择
        FileStream fs = File.Open(loginFileName, FileMode.OpenOrCreate);
        // Only the first byte is overwritten, which is the byte LoginByConfig reads back on later
        // runs.
        fs.Seek(0, SeekOrigin.Begin);
        fs.WriteByte(m_robotID);
        fs.Close();

        //开启连接
        UINetManager.Instance.Connect(ConfigManager.Instance.ServerIP, 15862);
        Debug.Log("尝试登陆...");
        if(VideoConfig.Instance.video_version == 1)
        {
            VideoPanel2019.Instance.SetVideoChannel((int)robotID);
        }
    }

    //连接成功事件，登录事件
    void OnConnectSuccess(ConnectClientTcpSuccssEvent ev)
    {
        // A connect event after login has succeeded does not resend the request.
        if(ClientDataManager.Instance.LoginStatus == 1)
        {
            return;
        }

        ClientLoginReq login = new ClientLoginReq();
        // The name goes into a fixed 16-byte field; the bytes past the ASCII name stay zero.
        login.client_name = new byte[16];
        byte[] srcName = Encoding.ASCII.GetBytes(m_robotName);
        Array.Copy(srcName, login.client_name, srcName.Length);

        login.user_id = ClientDataManager.Instance.ClientUserID;
        // The team here is set for ids 1 to 8 and 11 to 18, wider than the ranges Login uses.
        if (m_data.rdata.robotID >= 1 && m_data.rdata.robotID <= 8)
        {
            ClientDataManager.Instance.ClientTeamID = 1;
        }
        else if (m_data.rdata.robotID >= 11 && m_data.rdata.robotID <= 18)
        {
            ClientDataManager.Instance.ClientTeamID = 2;
        }


        //发包
        Debug.Log("发送登录协议时的 user id" + login.user_id);


        UINetManager.Instance.SendProto(ProtoDef.LoginClientReq, ProtoManager.StructToBytes(login));
    }

    void OnLoginResult(RecvProtoEvent ev)
    {
        ClientLoginAck login = (ClientLoginAck)ev.proto;
        if (login.result == ClientLoginResult.LOGIN_OK)
        {
            //成功
            Debug.Log("Login : Success");
            m_data.LoginStatus = 1;
            notifier.SendEvent(new UILoginStatusEvent("登录成功"));
            // robotType 2 selects gun type 1, which ProgressWidget reads as the big-gun fields;
            // every other type gets 0.
            LoginManager.Instance.LoginSimulator(m_robotID);

            //标记
            if (m_data.rdata.robotType == 2)
            {
                //英雄
                m_data.gunType = 1;
            }
            else
            {
                m_data.gunType = 0;
            }
        }
        else if (login.result == ClientLoginResult.LOGIN_ALREADY_EXISTS)
        {
            //错误：登陆角色已存在
            Debug.Log("Login : Failed With Already Exists");
            notifier.SendEvent(new UILoginStatusEvent("登录角色已存在"));
        }
        else if (login.result == ClientLoginResult.LOGIN_PERMISSION_DENIED)
        {
            //服务器拒绝
            Debug.Log("Login : Failed With Server Denied");
            notifier.SendEvent(new UILoginStatusEvent("服务器拒绝"));
        }
        else
        {
            //未知错误
            Debug.Log("Login : Failed With Unknown Error");
            notifier.SendEvent(new UILoginStatusEvent("未知错误"));
        }
        // Any result, success or failure, re-enables automatic login, so Update retries a failed
        // attempt about 3 seconds later while the status stays 0.
        m_bManual = false;
    }

    //退出
    public void Logout()
    {
        UINetManager.Instance.CloseConnect();
        // Resetting the status to 0 lets Update start automatic login again unless Manual is set.
        m_data.LoginStatus = 0;
    }

    //心跳请求
    public void SendHeatBeat()
    {
        ClientHeatBeatData data = new ClientHeatBeatData();
        // The heartbeat carries only the user id assigned in Login.
        data.clientid = ClientDataManager.Instance.ClientUserID;
        UINetManager.Instance.SendProto(ProtoDef.ClientHeatBeat, ProtoManager.StructToBytes(data));
    }
}
