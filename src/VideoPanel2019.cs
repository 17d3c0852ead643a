/*
 * Keeps the video link's frequency matched to this client's robot. Start posts a request to open
 * the configured video serial port on the video port loop. Once logged in, Update checks every 5
 * seconds whether the current frequency differs from the channel configured for the client's
 * index, and a set-frequency proto is posted when it does.
 */
using UnityEngine;

public class VideoPanel2019 : MonoBehaviour {

    static VideoPanel2019 m_instance;

    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken.
    /// </summary>
    public static VideoPanel2019 Instance 
    {
        get 
        {
            return m_instance;
        }
    }

	// Use this for initialization
	void Start () {
        CheckTimer = 0;
        // The video link is in use: its port, named in the settings, opens on the video port thread.
        ThreadPool.VideoPortLoop.PostEvent(new VideoOpenSerialPortEvent { portname = ConfigManager.Instance.VideoSerialPort });
	}

    private void Awake()
    {
        m_instance = this;
    }

    float CheckTimer;

    void Update()
    {
        if (ClientDataManager.Instance.LoginStatus == 1)
        {
            CheckTimer += Time.deltaTime;
            if (CheckTimer >= 5)
            {
                // Subtracting 5 instead of zeroing keeps the overshoot: a timer at 5.03 resumes
                // from 0.03.
                CheckTimer -= 5;

                SetVideoChannel(ClientDataManager.Instance.ClientIndexID);

            }
        }
    }

    public void SetVideoChannel(int _robot_id)//完成判断,检测是当前值是否一致,不一样则调用setFrequencyId
    {
        // Without a channel table nothing is sent; otherwise the robot ID indexes the table and
        // the channel maps to a frequency ID used for both frequency fields.
        if (VideoConfig.Instance.current_channel != null)
            if (ClientDataManager.Instance.current_freq != VideoConfig.Instance.current_channel[_robot_id])
            {
                ushort freq_id = (ushort)VideoRobotIDChannel.videoFreq[VideoConfig.Instance.current_channel[_robot_id]];
                DUSS_MB_CMD_HDVT_SET_CONFIG__INFO sendInfo = new DUSS_MB_CMD_HDVT_SET_CONFIG__INFO();
                sendInfo.configuration_id = 15;//15 机器人端不发送ACK
                sendInfo.freq_id = freq_id;
                sendInfo.camp_freq = 17;
                sendInfo.freq = freq_id;
                VideoSendSerialProtoEvent sendEvent = new VideoSendSerialProtoEvent(ProtoDef.CMD_ID_SET_FREQ_ID);
                sendEvent.proto = sendInfo;
                ThreadPool.VideoPortLoop.PostEvent(sendEvent);
            }
    }
}
