using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The client settings, read on first use from StreamingAssets/Config/ClientConfig.json, a JSON
/// object whose keys are the field names.
/// </summary>
public class ConfigManager
{
    static ConfigManager m_ins;

    /// <summary>
    /// Address of the referee server.
    /// </summary>
    public string ServerIP;

    /// <summary>
    /// Address and port of the simulator server (simulator mode).
    /// </summary>
    public string SimulatorServerIP;
    public int SimulatorServerPort;

    /// <summary>
    /// Local address on which the client joins the referee server's UDP multicast group.
    /// </summary>
    public string UdpListenInterface;

    /// <summary>
    /// Operator client (true) or simulator client.
    /// </summary>
    public bool isRMClient;

    /// <summary>
    /// Above 0: the match is recorded as video from the freeze phase to the end.
    /// </summary>
    public int IsRecordVideo;

    /// <summary>
    /// Whether the match is recorded as JSON (RecordSystem).
    /// </summary>
    public bool IsRecordGameData;

    /// <summary>
    /// Video source: 0 capture card, 1 video link with channel setting, 2 capture plugin.
    /// </summary>
    public int video_version;

    /// <summary>
    /// Video-link channel of each robot id; null sets none.
    /// </summary>
    public int[] current_channel;

    /// <summary>
    /// Frequency id of each video-link channel.
    /// </summary>
    public int[] videoFreq;

    /// <summary>
    /// Serial port of the video link, opened when video_version is 1.
    /// </summary>
    public string VideoSerialPort;

    /// <summary>
    /// UDP port of the local simulated robot on the robot gate; the referee answers there.
    /// </summary>
    public int RobotUdpPort;

    ConfigManager()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Config", "ClientConfig.json");
        JsonConvert.PopulateObject(File.ReadAllText(path), this);
    }

    public static ConfigManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new ConfigManager();
            }
            return m_ins;
        }
    }
}
