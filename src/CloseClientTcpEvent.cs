/// <summary>
/// Closes the link to the referee server.
/// </summary>
public class CloseClientTcpEvent : BaseEvent
{
    public CloseClientTcpEvent() : base(EventDef.CloseClientTcp)
    {
    }
}
