/// <summary>
/// Ids of the capture and settings events on the main loop (EventDef).
/// </summary>
public enum ThreadEventType
{
    THREAD_ConfigChange = EventDef.ResetAllModule,
    THREAD_VIDEO_CAPTURE = EventDef.VideoCapture,
}
