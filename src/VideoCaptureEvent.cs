/// <summary>
/// Starts (status above 0) or stops the match's video recording.
/// </summary>
public class VideoCaptureEvent : BaseEvent
{
    public int status;

    public VideoCaptureEvent() : base(EventDef.VideoCapture) { }
}
