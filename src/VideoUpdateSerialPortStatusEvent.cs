/// <summary>
/// Video-link serial port status for the main loop: "Connected : NAME", "OpenFailed: NAME" or
/// "Disconnected : NAME".
/// </summary>
public class VideoUpdateSerialPortStatusEvent : BaseEvent
{
    public string msg;

    public VideoUpdateSerialPortStatusEvent(string _msg) : base(EventDef.VideoUpdateSerialPortStatus)
    {
        msg = _msg;
    }
}
