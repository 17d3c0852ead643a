/*
 * Builds the top-level canvas. Start instantiates one video panel chosen by client type and
 * configured video version, then subscribes through a Notifier to capture events and config
 * resets. Recording starts or stops on those events, and stops on any reset. A GM command box can
 * be opened, and sending from it packs the typed text into a fixed buffer, sends it as a GMCommand
 * proto and closes the box.
 */
using System;
using UnityEngine;

public class MainCanvas : MonoBehaviour
{
    public GameObject videoPanel;
    public GameObject videoPanel2019;
    public GameObject videoPanelOptimized;
    public GameObject videoPanelSumulator;
    public GameObject battlePanel;
    public GameObject prefGMGround;
    [HideInInspector]
    public GameObject gmGroundEntity;

    UIInput m_field;
    UIButton sendBtn;

    private INotifier notifier;

	// Use this for initialization
	void Start ()
    {
        // RM clients pick a panel by video_version 0, 1 or 2; any other version creates no video
        // panel, and other clients always get the simulator panel.
        if (ClientDataManager.Instance.isRMClient)
        {
            if (VideoConfig.Instance.video_version == 0)
            {
                GameObject.Instantiate(videoPanel, this.transform, false);
            }
            else if (VideoConfig.Instance.video_version == 1)
            {
                GameObject.Instantiate(videoPanel2019, this.transform, false); 
            }
            else if (VideoConfig.Instance.video_version == 2)
            {
                GameObject.Instantiate(videoPanelOptimized, this.transform, false);
            }
        }
        else
        {
            GameObject.Instantiate(videoPanelSumulator, this.transform, false);
        }


        // Handlers are bound to the main loop's event types by integer id, so each handler's
        // parameter type has to match the event sent under that id.
        notifier = new Notifier(ThreadPool.MainLoop);
        notifier.AddEvent((int)ThreadEventType.THREAD_VIDEO_CAPTURE, new Action<VideoCaptureEvent>(OnVideoRecord));
        notifier.AddEvent((int)ThreadEventType.THREAD_ConfigChange, new Action<ResetAllModuleEvent>(OnResetAll));
    }
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    private void OnOpenGMGround()
    {
        // The prefab must have the text input as child 0 and the send button as child 1.
        gmGroundEntity = GameObject.Instantiate(prefGMGround, this.transform, false);
        m_field = gmGroundEntity.transform.GetChild(0).GetComponent<UIInput>();
        sendBtn = gmGroundEntity.transform.GetChild(1).GetComponent<UIButton>();
        sendBtn.onClick.Add(new EventDelegate(OnSendGMClicked));
        // Selecting the field lets typing start at once without a click.
        m_field.isSelected = true;
    }

    private void OnCloseGMGround()
    {
        GameObject.Destroy(gmGroundEntity);
        gmGroundEntity = null;
    }

    private void OnSendGMClicked()
    {
        // Sending an empty command just closes the box.
        if (m_field.value.Length <= 0)
        {
            OnCloseGMGround();
            return;
        }
        Debug.Log("Send: " + m_field.value);
        GameMangerCommand gm = new GameMangerCommand();
        var str = m_field.value;
        // The field is cleared before encoding; the text is already held in str.
        m_field.value = string.Empty;
        // cmd is a fixed 128-byte buffer; bytes past len stay zero.
        gm.cmd = new byte[128];
        byte[] text = System.Text.Encoding.UTF8.GetBytes(str);
        // len counts the encoded bytes that fit in cmd; longer text is cut there.
        gm.len = (byte)Math.Min(text.Length, gm.cmd.Length);
        Array.Copy(text, gm.cmd, gm.len);
        // The struct is turned into bytes and sent under the GMCommand proto id; the box closes
        // after each send.
        byte[] bytes = ProtoManager.StructToBytes(gm);
        UINetManager.Instance.SendProto(ProtoDef.GMCommand, bytes);
        OnCloseGMGround();
    }

    /// <summary>
    /// Status above zero starts recording; zero or below stops it.
    /// </summary>
    private void OnVideoRecord(VideoCaptureEvent ev)
    {
        if (ev.status > 0)
        {
            StartRecord();
        }
        else
        {
            StopRecord();
        }
    }

    /// <summary>
    /// Records only when IsRecordVideo is above zero; an exception from the capture library is
    /// logged and swallowed.
    /// </summary>
    public void StartRecord()
    {
        if (ClientDataManager.Instance.IsRecordVideo > 0)
        {
            try
            {
                RockVR.Common.Singleton<RockVR.Video.VideoCaptureCtrlBase>.instance.StartCapture();
                Debug.Log("开始录制");
            }
            catch
            {
                Debug.Log("Video StartRecord Exception");
            }
        }
    }

    public void StopRecord()
    {
        // Stops only a capture that reports STARTED, so a stop with no running capture does
        // nothing.
        if (RockVR.Common.Singleton<RockVR.Video.VideoCaptureCtrlBase>.instance.status == RockVR.Video.VideoCaptureCtrlBase.StatusType.STARTED)
        {
            try
            {
                RockVR.Common.Singleton<RockVR.Video.VideoCaptureCtrlBase>.instance.StopCapture();
                Debug.Log("结束录制");
            }
            catch
            {
                Debug.Log("Video StopRecord Exception");
            }
        }
    }

    /// <summary>
    /// Any configuration reset ends a recording in progress.
    /// </summary>
    private void OnResetAll(ResetAllModuleEvent ev)
    {
        StopRecord();
    }

}
