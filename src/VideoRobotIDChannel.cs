/// <summary>
/// Frequency id of each video-link channel, from the client settings file.
/// </summary>
public static class VideoRobotIDChannel
{
    public static int[] videoFreq = ConfigManager.Instance.videoFreq;
}
