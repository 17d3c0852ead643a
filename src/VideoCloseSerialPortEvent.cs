/// <summary>
/// Closes the video-link serial port.
/// </summary>
public class VideoCloseSerialPortEvent : BaseEvent
{
    public VideoCloseSerialPortEvent() : base(EventDef.VideoCloseSerialPort)
    {
    }
}
