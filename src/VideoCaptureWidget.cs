/*
 * Chooses a webcam and starts or stops capture on VideoPanel. OnEnable refills the dropdown with
 * the current devices each time the widget is shown, and the button asks VideoPanel to start or
 * stop. Update mirrors VideoPanel.IsPlaying onto the dropdown lock, the indicator and the button
 * label. Both the click and the polling do nothing unless video_version is 0 and the client is an
 * RM client.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideoCaptureWidget : MonoBehaviour
{
    public UIPopupList dropdown;
    public UIButton btnStart;
    public UISprite imgSig;
    public UILabel btnText;

    private VideoPanel videoPanel;

    private bool m_bPlaying;

    // Use this for initialization
    void Start()
    {
        videoPanel = VideoPanel.Instance;
        m_bPlaying = false;
        btnStart.onClick.Add(new EventDelegate(OnBtnClick_Start));
    }

    void OnEnable()
    {
        // The list is rebuilt on every enable, so devices connected while the widget was hidden
        // appear; with no devices, the value stays empty.
        dropdown.Clear();
        dropdown.value = string.Empty;
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices != null && devices.Length > 0)
        {
            for (int i = 0; i < devices.Length; i++)
            {
                dropdown.items.Add(devices[i].name);
            }
            dropdown.value = dropdown.items[0];
        }

    }



    void OnBtnClick_Start()
    {
        if (VideoConfig.Instance.video_version != 0 || !ClientDataManager.Instance.isRMClient)
        {
            return;
        }
        // m_bPlaying is only updated in Update from VideoPanel, so a click acts on the state seen
        // at the last polled frame.
        if (m_bPlaying == false)
        {
            videoPanel.StartCapture(dropdown.value);
        }
        else
        {
            videoPanel.StopCapture();
        }

    }

    void Update()
    {
        if (VideoConfig.Instance.video_version != 0 || !ClientDataManager.Instance.isRMClient)
        {
            return;
        }

        if (m_bPlaying != videoPanel.IsPlaying)
        {
            m_bPlaying = videoPanel.IsPlaying;

            if (m_bPlaying)
            {
                dropdown.enabled = false;
                imgSig.color = Color.white;
                btnText.text = "Close";
            }
            else
            {
                dropdown.enabled = true;
                imgSig.color = Color.clear;
                btnText.text = "Open";
            }
        }
    }
}
