/// <summary>
/// A message body to send to the referee server under the ProtoDef id protoid.
/// </summary>
public class SendClientTcpProtoEvent : BaseEvent
{
    public int protoid;
    public byte[] data;

    public SendClientTcpProtoEvent() : base(EventDef.SendClientTcpProto)
    {
    }
}
