/*
 * Drives the connection lights for login, serial port, video, robot, module and student PC. Every
 * frame it polls ClientDataManager, SerialPortManager and VideoConfig. Most lights cache the last
 * value and swap the green/red sprite only on a change; the student light and the tx video light
 * are redrawn every frame. The module light blinks red through a looping fade while the module is
 * offline, but only when client login and robot connection are both up. Labels are localized once
 * in Start from the configured keys.
 */
using UnityEngine;
using DG.Tweening;

public class ConnectStatusWidget : MonoBehaviour {
    public UISprite imgLoginSig;
    public UISprite imgPortSig;
    public UISprite imgVideoSig;
    public UISprite imgRobotSig;
    public UISprite imgModelSig;
    public UISprite imgStudentSig;
    public UILabel textLogin;
    public UILabel textControl;
    public UILabel textVideo;
    public UILabel textRobot;
    public UILabel textModel;
    public UILabel textStudent;

    public string strLogin;
    public string strControl;
    public string strVideo;
    public string strRobot;
    public string strModel;
    public string strStuPC;

    private int m_LoginStatus;//0失败 1成功 2正在登录
    private int m_studentLoginStatus;//0未登录 1已经登录
    private bool m_bPort;
    private bool m_bVideo;
    private bool m_bRobot;
    private bool m_bModel;
    /// <summary>
    /// Starts true so that the first frame with both client and robot online draws the module
    /// light.
    /// </summary>
    private bool m_forceModel = true;
    private Tween connectTween = null;
    private bool m_clientOnline;
    private bool m_robotOnline;

    ClientDataManager m_data;
    SerialPortManager m_portMgr;
    
	void Start () {
        m_data = ClientDataManager.Instance;
        m_portMgr = SerialPortManager.Instance;
        InitLanguageItem();
	}

    void InitLanguageItem()
    {
        textLogin.text = LanguageManager.GetString(strLogin);
        textControl.text = LanguageManager.GetString(strControl);
        textVideo.text = LanguageManager.GetString(strVideo);
        textRobot.text = LanguageManager.GetString(strRobot);
        textModel.text = LanguageManager.GetString(strModel);
        textStudent.text = LanguageManager.GetString(strStuPC);
    }

    void Update() {
        UpdateStudentPCState();
        UpdatePortState();
        UpdateVideoState();
        UpdateRobotState();
        UpdateModelState();
        UpdateLoginState();
    }

    void UpdateLoginState()
    {
        // Status 2 updates the cache but leaves the sprite as it was. Because the cache starts at
        // 0, a status of 0 at startup keeps the sprite set in the scene.
        if(m_LoginStatus != m_data.LoginStatus)
        {
            m_LoginStatus = m_data.LoginStatus;
            if (m_LoginStatus == 0)
            {
                imgLoginSig.spriteName = "connect_status_red";
            }
            else if (m_LoginStatus == 1)
            {
                imgLoginSig.spriteName = "connect_status_green";
            }
        }
    }

    void UpdateStudentPCState()
    {
        // 1 shows green and 0 red; 2 shows the red sprite tinted black. Any other value leaves the
        // light unchanged.
        m_studentLoginStatus = m_data.studentLoginStatus;
        if (m_studentLoginStatus == 1)
        {
            imgStudentSig.spriteName = "connect_status_green";
            imgStudentSig.color = Color.white;
        }
        if(m_studentLoginStatus == 0)
        {
            imgStudentSig.spriteName = "connect_status_red";
            imgStudentSig.color = Color.white;
        }
        if(m_studentLoginStatus == 2)
        {
            imgStudentSig.spriteName = "connect_status_red";
            imgStudentSig.color = Color.black;
        }
    }

    void UpdatePortState()
    {
        // The cache starts false, so a port that is disconnected at startup keeps the scene's
        // sprite.
        if (m_bPort != m_portMgr.IsConnected)
        {
            m_bPort = m_portMgr.IsConnected;
            if (m_bPort)
            {
                imgPortSig.spriteName = "connect_status_green";
            }
            else
            {
                imgPortSig.spriteName = "connect_status_red";
            }
        }
    }

    void UpdateVideoState()
    {
        // Video version 0 follows the playing flag through the cache. Any other version shows
        // green only while tx_connect equals 4.
        if (VideoConfig.Instance.video_version == 0)
        {
            if (m_bVideo != ClientDataManager.Instance.oldVideoIsPlaying)
            {
                m_bVideo = ClientDataManager.Instance.oldVideoIsPlaying;
                if (m_bVideo)
                {
                    imgVideoSig.spriteName = "connect_status_green";
                }
                else
                {
                    imgVideoSig.spriteName = "connect_status_red";
                }
            }
        }
        else
        {
            if (ClientDataManager.Instance.tx_connect == 4)
            {
                imgVideoSig.spriteName = "connect_status_green";
            }
            else
            {
                imgVideoSig.spriteName = "connect_status_red";
            }
        }
    }

    void UpdateRobotState()
    {
        // Only the cache is updated; the robot light sprite is not changed here.
        if (m_bRobot != m_data.rdata.robotStatus.connState)
        {
            m_bRobot = m_data.rdata.robotStatus.connState;
        }
    }

    void UpdateModelState()
    {
        // Only a login status of exactly 1 counts as online.
        if (m_data.LoginStatus != 1) {
            m_clientOnline = false;
        } else {
            m_clientOnline = true;
        }
        if (m_robotOnline != m_data.rdata.robotStatus.connState) {
            m_robotOnline = m_data.rdata.robotStatus.connState;
        }
        // While the client or the robot is offline, the module blink is stopped and the light is
        // left unchanged; m_forceModel redraws it once they are back, changed or not.
        if (! m_clientOnline || ! m_robotOnline) {
            if (connectTween != null) { connectTween.Kill(); connectTween = null; }
            m_forceModel = true;
            return;
        }
        

        if (m_bModel != m_data.rdata.robotStatus.moduleOnline || m_forceModel)
        {
            m_forceModel = false;
            m_bModel = m_data.rdata.robotStatus.moduleOnline;
            if (!m_bModel)
            {
                if (connectTween != null)
                {
                    connectTween.Kill();
                    connectTween = null;
                }
                // Fades the light to transparent over 0.5 s and back; a loop count of -1 with Yoyo
                // makes DOTween repeat this until the tween is killed.
                connectTween = imgModelSig.DoFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
                imgModelSig.spriteName = "connect_status_red";
            }
            else
            {
                if (connectTween != null)
                {
                    connectTween.Kill();
                    connectTween = null;
                }
                imgModelSig.spriteName = "connect_status_green";
                // Restores full alpha, which the killed fade may have left partly transparent.
                imgModelSig.color = Color.white;
            }
        }
    }

}
