/*
 * Drives the start scene's settings panel and RobotInput through the engine loop. One test links a
 * pseudo-terminal as COM73 and reports that port through an environment variable. It then reads
 * the 22-byte input frames written there while a key, a button and the mouse are held. The other
 * test checks the panel's labels, the sensitivity slider, the UDP listen toggle and the P key.
 * Dispose resets the version, the loop and dead handlers between tests.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings panel of the start's scene and its pages (port status, sensitivity, UDP listen), and
/// the operator's input that the scene's RobotInput sends to the remote control's serial port.
/// </summary>
public class SettingsPanelTests : IDisposable
{
    /// <summary>
    /// These set the variable in the native process environment through libc.
    /// </summary>
    [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
    [DllImport("libc")] static extern int unsetenv(string name);

    static readonly ClientDataManager Data = ClientDataManager.Instance;

    public void Dispose()
    {
        Data.Version = new int[4];
        EngineLoop.Reset();
        Game.DropDeadHandlers();
    }

    [Fact]
    public void OperatorInputGoesToTheRemoteControlPortTheDeviceReports()
    {
        using Pty pty = new Pty("COM73");
        // The device reports the port while it is plugged in.
        setenv("DEVICEINFO_SERIAL_PORT", "73", 1);
        try
        {
            GameObject canvas = Game.BuildScene().transform.parent.gameObject;
            // Waits until the serial manager has opened the reported port.
            Assert.True(Game.PumpUntil(() => SerialPortManager.Instance.IsConnected));
            Input.SetKey(KeyCode.W, true);
            Input.SetKey(KeyCode.LeftShift, true);
            Input.SetKey(KeyCode.Mouse0, true);
            Input.SetAxis("Mouse X", 0.5f);
            Input.SetAxis("Mouse Y", 0.0005f);
            Game.Frame(0.04f);
            // A frame is 22 bytes: an 8-byte header whose fourth byte is the CRC8 of the first
            // three, the input struct from byte 8, and at byte 20 the CRC16 of bytes 0 to 19.
            byte[] frame = pty.Read(22);
            Assert.Equal(new byte[] { 0x5A, 0x10, 0x01, CRCCheck.GetCRC8(frame, 0, 3), 0x00, 0x00, 0x00, 0x20 }, frame.Take(8));
            // With W and Left Shift held the keyboard value is 17, the 0.5 x axis gives 18, and
            // the tiny y axis gives 0.
            Assert.Equal(new Input_Device_Status { mouse_x = 18, left_button_down = 1, keyboard_value = 17 }, (Input_Device_Status)ProtoManager.BytesToStruct(frame, 8, typeof(Input_Device_Status)));
            Assert.Equal(CRCCheck.GetCRC16(frame, 0, 20), BitConverter.ToUInt16(frame, 20));

            // About one sample per 33 ms; none while the settings panel is open, whose page shows the port.
            for (int i = 0; i < 10; i++)
            {
                Game.Frame(0.01f);
            }
            // Ten 0.01 s frames are 0.1 s, three 33 ms periods, so a read allowing four frames
            // within 500 ms must get exactly three.
            Assert.Equal(3 * 22, pty.Read(4 * 22, 500).Length);
            PortWidget port = Scene.OpenSettingsPage(canvas, Scene.RCSerialPage).GetComponentInChildren<PortWidget>();
            Game.Frame(0.1f);
            // The serial page shows the port name with a white signal image.
            Assert.Equal(("COM73", Color.white), (port.textSerialPort.text, port.imgSig.color));
            Assert.Empty(pty.Read(22, 300));
        }
        finally
        {
            // Unsetting the variable makes the device count as unplugged, which the last assertion
            // waits for.
            unsetenv("DEVICEINFO_SERIAL_PORT");
        }
        // Unplugged, the port closes.
        Assert.True(Game.PumpUntil(() => !SerialPortManager.Instance.IsConnected));
    }

    [Fact]
    public void SettingsPanelOpensWithPAndItsPagesSetTheSensitivityAndTheUdpListen()
    {
        // The three version parts are shown joined with dots.
        Data.Version = new[] { 1, 2, 3 };
        GameObject canvas = Game.BuildScene().transform.parent.gameObject;
        SetModulePanel panel = Scene.OpenSettingsPage(canvas, Scene.MouseSensitivePage);
        Image button = panel.btnList[Scene.MouseSensitivePage].GetComponent<Image>();
        Assert.Equal(("设置面板", "自定义UI", "1.2.3"), (panel.textSetting.text, panel.textCustomUI.text, panel.textVersion.text));
        // Opening the panel marks it open, frees the cursor and turns the page's button green.
        Assert.True(Data.IsSettingPanelOpening);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(panel.colorGreen, button.color);

        MouseSensitiveWidget mouse = panel.GetComponentInChildren<MouseSensitiveWidget>();
        Assert.Equal("36", mouse.valueLabel.text);
        mouse.sensitiveSlider.value = 0.5f;
        Assert.Equal((0.5f, "30"), (RobotInput.Instance.MouseSensitive, mouse.valueLabel.text));
        // Low slider values are raised: 0.01 comes out as a sensitivity of 0.03 and a label of 1.
        mouse.sensitiveSlider.value = 0.01f;
        Assert.Equal((0.03f, "1"), (RobotInput.Instance.MouseSensitive, mouse.valueLabel.text));
        // Clicking the open page's button again hides that page and turns the button white.
        panel.btnList[Scene.MouseSensitivePage].onClick.Invoke();
        Assert.False(mouse.gameObject.activeInHierarchy);
        Assert.Equal(Color.white, button.color);

        // The login page's button asks the referee link to listen, then to stop.
        UDPWidget udp = Scene.OpenSettingsPage(canvas, Scene.LoginPage).GetComponentInChildren<UDPWidget>();
        Text text = udp.btnStartListen.GetComponentInChildren<Text>();
        // These handlers on the UI network loop collect the ids of the start and stop events that
        // the button posts.
        ConcurrentQueue<int> got = new ConcurrentQueue<int>();
        Action<StartClientUdpListenEvent> start = e => got.Enqueue(e.id);
        Action<StopClientUdpListenEvent> stop = e => got.Enqueue(e.id);
        ThreadPool.UINetLoop.AddEvent(EventDef.StartClientUdpListen, start);
        ThreadPool.UINetLoop.AddEvent(EventDef.StopClientUdpListen, stop);
        try
        {
            udp.btnStartListen.onClick.Invoke();
            Assert.Equal((Color.green, "StopListen"), (udp.imgSig.color, text.text));
            udp.btnStartListen.onClick.Invoke();
            Assert.Equal((Color.white, "StartListen"), (udp.imgSig.color, text.text));
            // The events arrive on the loop, so the test pumps until both are in.
            Assert.True(Game.PumpUntil(() => got.Count == 2));
        }
        finally
        {
            // The handlers are removed in finally so that they do not outlive the test.
            ThreadPool.UINetLoop.RemoveEvent(EventDef.StartClientUdpListen, start);
            ThreadPool.UINetLoop.RemoveEvent(EventDef.StopClientUdpListen, stop);
        }
        Assert.Equal(new[] { EventDef.StartClientUdpListen, EventDef.StopClientUdpListen }, got);

        // Pressing P closes the open panel.
        Input.SetKey(KeyCode.P, true);
        Game.Frame(0.01f);
        Assert.False(Data.IsSettingPanelOpening);
    }
}
