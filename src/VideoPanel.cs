/*
 * Shows a camera feed on a UITexture: Start picks the first device whose name contains "capture"
 * in any case and starts a WebCamTexture for it, and Update assigns that texture to rawImage each
 * frame while capture is playing and not paused. StopCapture stops the camera and restores the
 * texture rawImage had at Start, and OnDestroy stops and destroys it. StartCapture and StopCapture
 * keep bPlaying and ClientDataManager.Instance.oldVideoIsPlaying equal.
 */
using UnityEngine;

public class VideoPanel : MonoBehaviour
{
    private static VideoPanel m_instance;

    public UITexture rawImage;
    private Texture saveTexture;
    WebCamTexture webTexture;
    
    bool bPlaying;

    bool bContinue = false;
    public bool IsPlaying
    {
        get { return bPlaying; }
    }

    INotifier notifier;

    public static VideoPanel Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        // Each Awake overwrites the static, so with several panels Instance is the last one to
        // wake.
        m_instance = this;
    }

    // Use this for initialization
    void Start()
    {
        bPlaying = false;
        ClientDataManager.Instance.oldVideoIsPlaying = false;
        // Keeps the texture rawImage had before capture, so StopCapture can put it back.
        saveTexture = rawImage.mainTexture;

        WebCamDevice[] devices = WebCamTexture.devices;
        if (devices != null)
        { 
            if (devices.Length > 0)
            {
                for (int i = 0; i < devices.Length; i++)
                {
                    string name = devices[i].name.ToLower();

                    if (name.Contains("capture"))
                    {
                        StartCapture(devices[i].name);
                        break;
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {        
        // The camera is let go with the panel.
        if (webTexture != null)
        {
            webTexture.Stop();
            Destroy(webTexture);
        }
    }

    public void Pause()
    {
        // Only stops Update from reassigning the texture; the camera keeps running and rawImage
        // keeps whatever texture it last had.
        bContinue = false;
    }

    public void Continue()
    {
        bContinue = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (bPlaying && bContinue)
        {
            rawImage.mainTexture = webTexture;
        }
    }

    //启动摄像头捕获图像
    public void StartCapture(string deviceName)
    {
        /*
            public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) 
            第二个和第三个参数的含义很容易理解，指定的是想要获取到的影像的高度和宽度。这里要重点解释的就是第四个参数：requestFPS
            是与Unity引擎的运行的帧数没有关系的，requestedFPS是用来设置WebCamTexture的影像读取速度的。
         */
        // The texture of an earlier start is released first.
        if (webTexture != null)
        {
            webTexture.Stop();
            Destroy(webTexture);
        }
        // Width, height and frame rate are requests; the device may deliver other values.
        webTexture = new WebCamTexture(deviceName, 1920, 1080, 60);
        webTexture.Play();
        bPlaying = true;
        ClientDataManager.Instance.oldVideoIsPlaying = true;
        bContinue = true;
        
    }

    //停止摄像头工作以及释放内存
    public void StopCapture()
    {
        // The stopped WebCamTexture is kept, and a later StartCapture or OnDestroy destroys it.
        if (webTexture != null && webTexture.isPlaying)
        {
            webTexture.Stop();
        }
        rawImage.mainTexture = saveTexture;
        bPlaying = false;
        ClientDataManager.Instance.oldVideoIsPlaying = false;
        bContinue = false;
    }
}
