/// <summary>
/// Starts listening for referee-server frames on the multicast group.
/// </summary>
public class StartClientUdpListenEvent : BaseEvent
{
    public StartClientUdpListenEvent() : base(EventDef.StartClientUdpListen)
    {
    }
}
