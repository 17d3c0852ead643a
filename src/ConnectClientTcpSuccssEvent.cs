/// <summary>
/// The link to the referee server is up; posted to the main loop.
/// </summary>
public class ConnectClientTcpSuccssEvent : BaseEvent
{
    public ConnectClientTcpSuccssEvent() : base(EventDef.ConnectClientTcpSuccess)
    {
    }
}
