/// <summary>
/// The video settings, from the client settings file.
/// </summary>
public class VideoConfig
{
    public static readonly VideoConfig Instance = new VideoConfig();

    public int video_version = ConfigManager.Instance.video_version;
    public int[] current_channel = ConfigManager.Instance.current_channel;
}
