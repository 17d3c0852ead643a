/// <summary>
/// The main thread's handle on the referee-server link; each call is posted to the UI net loop,
/// whose UINetThread does the work.
/// </summary>
public class UINetManager
{
    static UINetManager m_ins;

    public static UINetManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new UINetManager();
            }
            return m_ins;
        }
    }

    /// <summary>
    /// Connects to the referee server; success is posted to the main loop as
    /// ConnectClientTcpSuccssEvent.
    /// </summary>
    public void Connect(string ip, int port)
    {
        StartClientTcpConnectEvent ev = new StartClientTcpConnectEvent();
        ev.ip = ip;
        ev.port = port;
        ThreadPool.UINetLoop.PostEvent(ev);
    }

    /// <summary>
    /// Sends body, the bytes of a message, under its ProtoDef id.
    /// </summary>
    public void SendProto(int id, byte[] body)
    {
        SendClientTcpProtoEvent ev = new SendClientTcpProtoEvent();
        ev.protoid = id;
        ev.data = body;
        ThreadPool.UINetLoop.PostEvent(ev);
    }

    public void CloseConnect()
    {
        ThreadPool.UINetLoop.PostEvent(new CloseClientTcpEvent());
    }
}
