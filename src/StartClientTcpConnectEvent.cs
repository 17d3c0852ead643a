/// <summary>
/// Connects to the referee server at ip:port, closing any link there was.
/// </summary>
public class StartClientTcpConnectEvent : BaseEvent
{
    public string ip;
    public int port;

    public StartClientTcpConnectEvent() : base(EventDef.StartClientTcpConnect)
    {
    }
}
