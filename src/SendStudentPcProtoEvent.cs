/// <summary>
/// Bytes to write to the student PC as they are.
/// </summary>
public class SendStudentPcProtoEvent : BaseEvent
{
    public byte[] data;

    public SendStudentPcProtoEvent() : base(EventDef.SendStudentPcProto)
    {
    }

    public SendStudentPcProtoEvent(byte[] _data) : base(EventDef.SendStudentPcProto)
    {
        data = _data;
    }
}
