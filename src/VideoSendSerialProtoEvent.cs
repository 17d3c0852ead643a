/// <summary>
/// A message for the video link; protoid is the ProtoDef id of proto's type.
/// </summary>
public class VideoSendSerialProtoEvent : BaseEvent
{
    public readonly int protoid;
    public object proto;

    public VideoSendSerialProtoEvent(int _protoid) : base(EventDef.VideoSendSerialProto)
    {
        protoid = _protoid;
    }
}
