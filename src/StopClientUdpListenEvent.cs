/// <summary>
/// Stops listening on the multicast group.
/// </summary>
public class StopClientUdpListenEvent : BaseEvent
{
    public StopClientUdpListenEvent() : base(EventDef.StopClientUdpListen)
    {
    }
}
