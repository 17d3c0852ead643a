using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings panel and what it holds (port status, sensitivity, UDP listen), and the operator's
/// input sent to the remote-control serial port.
/// </summary>
public class SettingsPanelTests : IDisposable
{
    [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
    [DllImport("libc")] static extern int unsetenv(string name);

    static readonly ClientDataManager Data = ClientDataManager.Instance;

    public SettingsPanelTests()
    {
        Game.Start();
        EngineLoop.Reset();
    }

    public void Dispose()
    {
        Data.IsSettingPanelOpening = false;
        Data.Version = new int[4];
        GameManager.Instance.bReadUserInput = true;
        EngineLoop.Reset();
    }

    [Fact]
    public void OperatorInputGoesToRemoteControlPort()
    {
        using Pty pty = new Pty("COM73");
        setenv("DEVICEINFO_SERIAL_PORT", "73", 1);
        PortWidget port = HudPart2Tests.Add<PortWidget>("Port");
        port.textSerialPort = HudPart2Tests.Add<UILabel>("Name", port.transform);
        port.imgSig = HudPart2Tests.Add<UISprite>("Sig", port.transform);
        port.imgSig.color = Color.clear;
        RobotInput input = HudPart2Tests.Add<RobotInput>("RobotInput");
        try
        {
            SerialPortManager.Instance.OpenPort("COM73");
            Assert.True(Game.PumpUntil(() => SerialPortManager.Instance.IsConnected));
            Game.Frame(0.02f);
            Assert.Equal("COM73", port.textSerialPort.text);
            Assert.Equal(Color.white, port.imgSig.color);

            Input.SetKey(KeyCode.W, true);
            Input.SetKey(KeyCode.LeftShift, true);
            Input.SetKey(KeyCode.Mouse0, true);
            Input.SetAxis("Mouse X", 0.5f);
            Input.SetAxis("Mouse Y", 0.0005f);
            Game.Frame(0.02f);
            byte[] frame = pty.Read(22);
            Input_Device_Status sent = (Input_Device_Status)ProtoManager.BytesToStruct(frame, 8, typeof(Input_Device_Status));
            Assert.Equal(new Input_Device_Status { mouse_x = 18, left_button_down = 1, keyboard_value = 17 }, sent);

            // About one sample per 33 ms, none while the settings panel is open or input is off.
            for (int i = 0; i < 10; i++)
            {
                Game.Frame(0.01f);
            }
            Assert.Equal(3 * 22, pty.Read(4 * 22, 500).Length);
            Data.IsSettingPanelOpening = true;
            Game.Frame(0.1f);
            Data.IsSettingPanelOpening = false;
            GameManager.Instance.bReadUserInput = false;
            Game.Frame(0.1f);
            Assert.Empty(pty.Read(22, 300));
        }
        finally
        {
            unsetenv("DEVICEINFO_SERIAL_PORT");
            SerialPortManager.Instance.ClosePort();
        }
        Assert.True(Game.PumpUntil(() => !SerialPortManager.Instance.IsConnected));
        Game.Frame(0.02f);
        Assert.Equal("", port.textSerialPort.text);
        Assert.Equal(Color.clear, port.imgSig.color);
    }

    [Fact]
    public void SettingsPanelShell()
    {
        GameObject go = new GameObject("SetModulePanel");
        go.SetActive(false);
        SetModulePanel panel = go.AddComponent<SetModulePanel>();
        UILabel[] labels = Enumerable.Range(0, 11).Select(i => HudPart2Tests.Add<UILabel>("Label" + i, go.transform)).ToArray();
        panel.textSetting = labels[0];
        panel.textLogin = labels[1];
        panel.textAimPoint = labels[2];
        panel.textMouseSensetive = labels[3];
        panel.textVolume = labels[4];
        panel.textCustomData = labels[5];
        panel.textVideoCap = labels[6];
        panel.textRCSerial = labels[7];
        panel.textNotice = labels[8];
        panel.textCustomUI = labels[9];
        panel.textVersion = labels[10];
        GameObject page = new GameObject("Page");
        page.transform.SetParent(go.transform, false);
        page.SetActive(false);
        panel.objList = new[] { page };
        Transform buttons = new GameObject("Buttons").transform;
        buttons.SetParent(go.transform, false);
        ButtonClick button = HudPart2Tests.Add<ButtonClick>("Button", buttons);
        button.gameObject.AddComponent<Image>();
        MouseSensitiveWidget mouse = HudPart2Tests.Add<MouseSensitiveWidget>("Mouse", go.transform);
        mouse.sensitiveSlider = HudPart2Tests.Add<UISlider>("Slider", mouse.transform);
        mouse.valueLabel = HudPart2Tests.Add<UILabel>("Value", mouse.transform);
        RobotInput input = HudPart2Tests.Add<RobotInput>("RobotInput");
        Data.Version = new[] { 1, 2, 3 };
        Cursor.lockState = CursorLockMode.Locked;
        go.SetActive(true);
        Game.Frame(0.1f);

        Assert.Equal("设置面板", panel.textSetting.text);
        Assert.Equal("自定义UI", panel.textCustomUI.text);
        Assert.Equal("1.2.3", panel.textVersion.text);
        Assert.True(Data.IsSettingPanelOpening);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        button.OnBtnClick();
        Assert.True(page.activeSelf);
        Assert.Equal(panel.colorGreen, button.GetComponent<Image>().color);
        button.OnBtnClick();
        Assert.False(page.activeSelf);
        Assert.Equal(Color.white, button.GetComponent<Image>().color);

        Assert.Equal("36", mouse.valueLabel.text);
        mouse.sensitiveSlider.value = 0.5f;
        Assert.Equal(0.5f, input.MouseSensitive);
        Assert.Equal("30", mouse.valueLabel.text);
        mouse.sensitiveSlider.value = 0.01f;
        Assert.Equal(0.03f, input.MouseSensitive);
        Assert.Equal("1", mouse.valueLabel.text);

        go.SetActive(false);
        Assert.False(Data.IsSettingPanelOpening);
    }

    [Fact]
    public void UdpListenToggle()
    {
        UDPWidget udp = HudPart2Tests.Add<UDPWidget>("UDP");
        udp.btnStartListen = HudPart2Tests.Add<Button>("Listen", udp.transform);
        Text text = HudPart2Tests.Add<Text>("Text", udp.btnStartListen.transform);
        udp.imgSig = HudPart2Tests.Add<Image>("Sig", udp.transform);
        Game.Frame(0.1f);
        System.Collections.Concurrent.ConcurrentQueue<int> got = new System.Collections.Concurrent.ConcurrentQueue<int>();
        Action<StartClientUdpListenEvent> start = e => got.Enqueue(e.id);
        Action<StopClientUdpListenEvent> stop = e => got.Enqueue(e.id);
        ThreadPool.UINetLoop.AddEvent(EventDef.StartClientUdpListen, start);
        ThreadPool.UINetLoop.AddEvent(EventDef.StopClientUdpListen, stop);
        try
        {
            udp.btnStartListen.onClick.Invoke();
            Assert.Equal(Color.green, udp.imgSig.color);
            Assert.Equal("StopListen", text.text);
            udp.btnStartListen.onClick.Invoke();
            Assert.Equal(Color.white, udp.imgSig.color);
            Assert.Equal("StartListen", text.text);
            Assert.True(Game.PumpUntil(() => got.Count == 2));
        }
        finally
        {
            ThreadPool.UINetLoop.RemoveEvent(EventDef.StartClientUdpListen, start);
            ThreadPool.UINetLoop.RemoveEvent(EventDef.StopClientUdpListen, stop);
        }
        Assert.Equal(new[] { EventDef.StartClientUdpListen, EventDef.StopClientUdpListen }, got);
    }
}
