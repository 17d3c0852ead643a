/// <summary>
/// Opens the video-link serial port portname, closing any port held.
/// </summary>
public class VideoOpenSerialPortEvent : BaseEvent
{
    public string portname;

    public VideoOpenSerialPortEvent() : base(EventDef.VideoOpenSerialPort)
    {
    }
}
