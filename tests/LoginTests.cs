/*
 * Runs the login flow against a RefereeServer started for each test, collecting every
 * SendClientTcpProto event the uiNet loop handles so tests can check the bytes the client sends.
 * The constructor starts the game and moves the working directory into a fresh temp folder.
 * Dispose removes the recorder, closes the client link, stops the server and restores the
 * directory. Tests advance game time with Game.Frame and wait on work from other loops with
 * Game.PumpUntil.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Seat login, auto-login and the heartbeat (UILoginManager), the login widget, the video channel
/// sent at login, and the main canvas.
/// </summary>
public class LoginTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty folder and no
    /// Login.bin carries over from another test.
    /// </summary>
    readonly string m_dir = Directory.CreateTempSubdirectory().FullName;
    readonly string m_oldDir = Directory.GetCurrentDirectory();
    readonly RefereeServer m_server = new RefereeServer(null);
    readonly ConcurrentQueue<SendClientTcpProtoEvent> m_sent = new ConcurrentQueue<SendClientTcpProtoEvent>();
    /// <summary>
    /// Kept in a field so Dispose removes the same delegate instance that the constructor added.
    /// </summary>
    readonly Action<SendClientTcpProtoEvent> m_record;
    readonly ClientDataManager m_data = ClientDataManager.Instance;

    public LoginTests()
    {
        Game.Start();
        EngineLoop.Reset();
        // Login.bin is written and read by relative path, so this must come before any
        // UILoginManager is created.
        Directory.SetCurrentDirectory(m_dir);
        m_server.Start();
        // ClientDataManager.Instance is shared by all tests, so its login status is cleared on
        // entry and again on exit.
        m_data.LoginStatus = 0;
        m_record = ev => m_sent.Enqueue(ev);
        ThreadPool.Instance.GetEventLoop("uiNet").AddEvent(EventDef.SendClientTcpProto, m_record);
    }

    public void Dispose()
    {
        ThreadPool.Instance.GetEventLoop("uiNet").RemoveEvent(EventDef.SendClientTcpProto, m_record);
        UINetManager.Instance.CloseConnect();
        m_server.Stop();
        m_data.LoginStatus = 0;
        EngineLoop.Reset();
        Game.DropDeadHandlers();
        Directory.SetCurrentDirectory(m_oldDir);
        Directory.Delete(m_dir, true);
    }

    /// <summary>
    /// The returned list grows with the msg of each UILoginStatusEvent dispatched on the main loop
    /// from now on, so it is called before the action whose texts are wanted.
    /// </summary>
    static List<string> RecordStatusTexts()
    {
        List<string> texts = new List<string>();
        ThreadPool.MainLoop.AddEvent(EventDef.UILoginStatus, new Action<UILoginStatusEvent>(ev => texts.Add(ev.msg)));
        return texts;
    }

    [Fact]
    public void SeatLoginSendsTheRequestThenHeartbeatsAndEachResultGivesItsText()
    {
        UILoginManager login = new GameObject("Canvas").AddComponent<UILoginManager>();
        Game.Frame(0.01f);
        List<string> texts = RecordStatusTexts();

        // Logging in stores the seat index as the only byte of Login.bin, which the auto-login
        // test reads back; seat 13 gives user id 53 and team 2 here.
        login.Login(13, "BLUE3");
        Assert.Equal(new byte[] { 13 }, File.ReadAllBytes("Login.bin"));
        Assert.Equal(53, m_data.ClientUserID);
        Assert.Equal(2, m_data.ClientTeamID);
        Assert.Same(m_data.robotsData[13], m_data.rdata);
        Assert.True(Game.PumpUntil(() => m_data.LoginStatus == 1));
        Assert.Equal("登录成功", texts.Last());
        // The 21-byte request payload holds the ASCII name from byte 0 and the user id in its last
        // byte, 53 for this seat.
        SendClientTcpProtoEvent request = m_sent.First(ev => ev.protoid == ProtoDef.LoginClientReq);
        Assert.Equal(21, request.data.Length);
        Assert.Equal("BLUE3", System.Text.Encoding.ASCII.GetString(request.data, 0, 5));
        Assert.Equal(53, request.data[20]);

        // 0.6 s of game time is enough for a heartbeat to go out; its payload is the user id
        // alone.
        Game.Frame(0.6f);
        Assert.True(Game.PumpUntil(() => m_sent.Any(ev => ev.protoid == ProtoDef.ClientHeatBeat)));
        Assert.Equal(new byte[] { 53 }, m_sent.First(ev => ev.protoid == ProtoDef.ClientHeatBeat).data);

        // With the user logged out, acks with results 1, 2 and 7 each add their own failure text,
        // and none of them sets the status back to 1.
        login.Logout();
        Assert.Equal(0, m_data.LoginStatus);
        foreach (uint result in new uint[] { 1, 2, 7 })
        {
            ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(ProtoDef.LoginClientAck) { proto = new ClientLoginAck { result = result } });
            Game.PumpUntil(() => true);
        }
        Assert.Equal(new[] { "登录角色已存在", "服务器拒绝", "未知错误" }, texts.Skip(texts.Count - 3));
        Assert.Equal(0, m_data.LoginStatus);
    }

    [Fact]
    public void AutoLoginRetriesTheSavedSeatEveryThreeSecondsWhileLoggedOut()
    {
        File.WriteAllBytes("Login.bin", new byte[] { 4 });
        m_data.ClientIndexID = 0;
        new GameObject("Canvas").AddComponent<UILoginManager>();
        // 2.9 s is just short of the three-second retry, so no login happens yet; 0.2 s more
        // crosses it, and seat 4 logs in on team 1 as RED4.
        Game.Frame(2.9f);
        Assert.Equal(0, m_data.ClientIndexID);
        Game.Frame(0.2f);
        Assert.Equal(4, m_data.ClientIndexID);
        Assert.Equal(1, m_data.ClientTeamID);
        Assert.True(Game.PumpUntil(() => m_data.LoginStatus == 1));
        Assert.Equal("RED4", System.Text.Encoding.ASCII.GetString(m_sent.First(ev => ev.protoid == ProtoDef.LoginClientReq).data, 0, 4));
    }

    [Fact]
    public void LoginWidgetLogsInTheChosenSeatOrLogsOutAndMirrorsTheStatus()
    {
        GameObject canvas = Game.BuildScene().transform.parent.gameObject;
        Scene.LoginSeat(canvas, 12);
        Assert.Equal(12, m_data.ClientIndexID);
        Assert.True(Game.PumpUntil(() => m_data.LoginStatus == 1));
        LoginWidget widget = Scene.OpenSettingsPage(canvas, Scene.LoginPage).GetComponentInChildren<LoginWidget>();
        Assert.Equal(("Logout", "状态：登录成功", Color.green), (widget.labelLogin.text, widget.textLoginStatus.text, widget.textLoginStatus.color));

        // The open seat list comes to the front.
        widget.dropRobotID.Show();
        Game.Frame(0.01f);
        Assert.Equal(4, canvas.transform.Find("Drop-down List").GetComponent<UIPanel>().sortingOrder);
        widget.dropRobotID.Close();

        // Clicking while logged in logs out and sets Manual, and after one frame the button and
        // status labels show their logged-out texts.
        EventDelegate.Execute(widget.btnLogin.onClick);
        Game.Frame(0.01f);
        Assert.True(UILoginManager.Instance.Manual);
        Assert.Equal(0, m_data.LoginStatus);
        Assert.Equal(("Login", "状态：未登录"), (widget.labelLogin.text, widget.textLoginStatus.text));
    }

    [Fact]
    public void VideoLinkPortFromTheSettingsGetsTheSeatsChannelAtLoginAndEveryFiveSecondsWhileItDiffers()
    {
        using Pty pty = new Pty(ConfigManager.Instance.VideoSerialPort);
        // VideoConfig is a singleton, so the channel table and version are put back in finally for
        // later tests.
        int[] oldChannels = VideoConfig.Instance.current_channel;
        try
        {
            VideoConfig.Instance.video_version = 1;
            // Seat 13 gets channel 2, and videoFreq[2] is 12, which is the freq_id and freq the
            // expected frame carries.
            VideoConfig.Instance.current_channel = new int[17];
            VideoConfig.Instance.current_channel[13] = 2;
            VideoRobotIDChannel.videoFreq = new[] { 10, 11, 12 };
            // current_freq 0 differs from the seat's channel 2, so the channel frame is sent at
            // login and again after 5 s.
            m_data.current_freq = 0;
            // The canvas alone: the battle panel would log out after 2 s without the server's sync.
            GameObject canvas = Scene.Build();
            Game.Frame(0.01f);
            Game.Frame(0.01f);

            canvas.GetComponent<UILoginManager>().Login(13, "BLUE3");
            SendRefereeRobotProtoEvent frame = new SendRefereeRobotProtoEvent(ProtoDef.CMD_ID_SET_FREQ_ID);
            frame.proto = new DUSS_MB_CMD_HDVT_SET_CONFIG__INFO { configuration_id = 15, freq_id = 12, camp_freq = 17, freq = 12 };
            byte[] expected = RMRobotGateThread.Encode(frame);
            Assert.True(Game.PumpUntil(() => m_data.LoginStatus == 1));
            Assert.Equal(expected, pty.Read(expected.Length));
            Game.Frame(5f);
            Assert.Equal(expected, pty.Read(expected.Length));
            // Once current_freq equals the seat's channel, the five-second check sends nothing,
            // and no byte arrives within 300 ms.
            m_data.current_freq = 2;
            Game.Frame(5f);
            Assert.Empty(pty.Read(1, 300));
        }
        finally
        {
            VideoConfig.Instance.video_version = 0;
            VideoConfig.Instance.current_channel = oldChannels;
        }
    }

    [Fact]
    public void MainCanvasMakesTheChosenVideoPanelAndCaptureEventsDriveTheRecording()
    {
        // video_version 1 selects the 2019 video panel when the canvas is built; it is reset right
        // after the frame so the singleton does not carry it into other tests.
        VideoConfig.Instance.video_version = 1;
        m_data.isRMClient = true;
        m_data.IsRecordVideo = 1;
        GameObject canvas = Scene.Build();
        Game.Frame(0.01f);
        VideoConfig.Instance.video_version = 0;
        Assert.NotNull(canvas.transform.Find("VideoPanel2019(Clone)"));

        RockVR.Video.VideoCaptureCtrlBase capture = RockVR.Common.Singleton<RockVR.Video.VideoCaptureCtrlBase>.instance;
        // Each event is handled before the following assert: status 1 starts recording, 0 stops
        // it, and ResetAllModuleEvent stops it too.
        ThreadPool.MainLoop.SendEvent(new VideoCaptureEvent { status = 1 });
        Assert.Equal(RockVR.Video.VideoCaptureCtrlBase.StatusType.STARTED, capture.status);
        ThreadPool.MainLoop.SendEvent(new VideoCaptureEvent { status = 0 });
        Assert.NotEqual(RockVR.Video.VideoCaptureCtrlBase.StatusType.STARTED, capture.status);
        ThreadPool.MainLoop.SendEvent(new VideoCaptureEvent { status = 1 });
        ThreadPool.MainLoop.SendEvent(new ResetAllModuleEvent());
        Assert.NotEqual(RockVR.Video.VideoCaptureCtrlBase.StatusType.STARTED, capture.status);

        m_data.IsRecordVideo = 0;
        ThreadPool.MainLoop.SendEvent(new VideoCaptureEvent { status = 1 });
        Assert.NotEqual(RockVR.Video.VideoCaptureCtrlBase.StatusType.STARTED, capture.status);
    }
}
