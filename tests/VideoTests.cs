/*
 * Drives the video components through the test engine loop and reads counters from the two native
 * plugins to see what reached them. The capture-card test follows the camera texture through
 * pause, resume, the settings page's Close/Open button and a device switch. The UDP test sends
 * datagrams to port 8080 and watches the parser's push count and a grey fallback texture. The
 * other tests check per-frame render events, unloading on destroy and microphone playback, and
 * each ends with EngineLoop.Reset, which the asserts show releasing the camera, parser and
 * microphone.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class VideoTests
{
    /// <summary>
    /// The last argument points at native memory holding the most recent pushed datagram, and
    /// lastSize gives its length; Parser below copies it out.
    /// </summary>
    [DllImport("BRIRERELVideoParser")]
    static extern void GetParserState(out IntPtr texture, out int initialized, out int renders, out int pushes, out IntPtr last, out int lastSize);

    /// <summary>
    /// The tests compare these counts against a first reading rather than zero.
    /// </summary>
    [DllImport("VideoCapture")]
    static extern void GetCaptureState(out IntPtr texture, out int renders, out int stops, out int unloads);

    [Fact]
    public void CaptureCardPlaysTheFirstCaptureDeviceAndTheSettingsPageSwitchesIt()
    {
        GameObject canvas = Game.BuildScene().transform.parent.gameObject;
        // With an integrated camera listed first, the panel is expected to pick the second device,
        // the capture card.
        WebCamTexture.SetDevices("Integrated Camera", "USB Capture HDMI", "Video Capture 2");
        Game.Frame(0.02f);
        VideoPanel panel = canvas.GetComponentInChildren<VideoPanel>();
        UITexture image = panel.rawImage;
        WebCamTexture cam = Assert.IsType<WebCamTexture>(image.mainTexture);
        Assert.Equal("USB Capture HDMI", cam.deviceName);
        Assert.True(cam.isPlaying && panel.IsPlaying && ClientDataManager.Instance.oldVideoIsPlaying);
        // While the panel is paused, a texture set from outside stays on the image; Continue puts
        // the camera texture back on the next frame.
        Texture idle = new Texture2D(4, 4);
        panel.Pause();
        image.mainTexture = idle;
        Game.Frame(0.02f);
        Assert.Same(idle, image.mainTexture);
        panel.Continue();
        Game.Frame(0.02f);
        Assert.Same(cam, image.mainTexture);

        VideoCaptureWidget widget = Scene.OpenSettingsPage(canvas, Scene.VideoCapPage).GetComponentInChildren<VideoCaptureWidget>();
        Assert.Equal(new[] { "Integrated Camera", "USB Capture HDMI", "Video Capture 2" }, widget.dropdown.items);
        // While video plays, the page shows the first listed device, a locked dropdown and a Close
        // button.
        Assert.Equal(("Integrated Camera", "Close", false), (widget.dropdown.value, widget.btnText.text, widget.dropdown.enabled));
        EventDelegate.Execute(widget.btnStart.onClick);
        Game.Frame(0.02f);
        Assert.False(cam.isPlaying || panel.IsPlaying || ClientDataManager.Instance.oldVideoIsPlaying);
        Assert.Equal("Open", widget.btnText.text);
        // Once playback is stopped, another device can be chosen, and the next press plays it on
        // the same image.
        widget.dropdown.value = "Video Capture 2";
        EventDelegate.Execute(widget.btnStart.onClick);
        Game.Frame(0.02f);
        Assert.Equal("Video Capture 2", Assert.IsType<WebCamTexture>(image.mainTexture).deviceName);

        // Only with the capture card.
        EventDelegate.Execute(widget.btnStart.onClick);
        Game.Frame(0.02f);
        // With video_version 1 the button must not start playback; the finally restores 0 and
        // resets the loop so later steps see the default.
        VideoConfig.Instance.video_version = 1;
        try
        {
            EventDelegate.Execute(widget.btnStart.onClick);
            Assert.False(panel.IsPlaying);
        }
        finally
        {
            VideoConfig.Instance.video_version = 0;
            EngineLoop.Reset();
        }

        // A scene left while capturing lets the camera go.
        canvas = Game.BuildScene().transform.parent.gameObject;
        WebCamTexture.SetDevices("USB Capture HDMI");
        Game.Frame(0.02f);
        cam = (WebCamTexture)canvas.GetComponentInChildren<VideoPanel>().rawImage.mainTexture;
        EngineLoop.Reset();
        Assert.False(cam.isPlaying);
    }

    [Fact]
    public void UdpVideoOfTheVideoLinkPanelGoesToTheDecoderPastAnEmptyDatagramAndGreyShowsAfterThreeSilentSeconds()
    {
        EngineLoop.Reset();
        // The scene is built under version 1 so the link panel exists, and version 0 is restored
        // after its first frame.
        VideoConfig.Instance.video_version = 1;
        GameObject canvas = Scene.Build();
        EngineLoop.RunFrame(0.02f);
        VideoConfig.Instance.video_version = 0;
        EngineLoop.RunFrame(0.02f);
        UITexture image = canvas.GetComponentInChildren<UseRenderingPlugin>().img;
        Texture live = image.mainTexture;
        var start = Parser();
        Assert.Equal((live.GetNativeTexturePtr(), 1), (start.texture, start.initialized));

        using (UdpClient sender = new UdpClient())
        {
            sender.Send(new byte[] { 1, 2, 3 }, 3, "127.0.0.1", 8080);
            // Datagrams reach the parser off the frame loop, so the test polls the push count for
            // up to five seconds.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Parser().pushes == start.pushes + 1, 5000));
            Assert.Equal(new byte[] { 1, 2, 3 }, Parser().last);
            // Two silent seconds keep the live texture; 1.5 more, 3.5 in total, pass the
            // three-second limit and show a grey texture.
            EngineLoop.RunFrame(2f);
            Assert.Same(live, image.mainTexture);
            EngineLoop.RunFrame(1.5f);
            Texture2D grey = Assert.IsType<Texture2D>(image.mainTexture);
            Assert.NotSame(live, grey);
            Assert.Equal((Color)new Color32(125, 125, 125, 255), grey.GetPixel(0, 0));
            Assert.Equal(start.renders + 1, Parser().renders);

            // The empty datagram is not pushed: only the two-byte one raises the count to two past
            // the start.
            sender.Send(new byte[0], 0, "127.0.0.1", 8080);
            sender.Send(new byte[] { 5, 5 }, 2, "127.0.0.1", 8080);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Parser().pushes == start.pushes + 2, 5000));
            Assert.Equal(new byte[] { 5, 5 }, Parser().last);
            EngineLoop.RunFrame(0.02f);
            Assert.Same(live, image.mainTexture);
        }

        EngineLoop.Reset();
        Assert.Equal(0, Parser().initialized);
        // Binding 8080 succeeds only if the panel's socket was released; otherwise the constructor
        // throws.
        new UdpClient(8080).Dispose();
    }

    [Fact]
    public void CapturePluginGetsTheTextureAndARenderEventEachFrameAndUnloadsOnDestroy()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("VideoPanelOptimized");
        UITexture image = go.AddComponent<UITexture>();
        go.AddComponent<VideoPanelOptimized>().img = image;
        GetCaptureState(out _, out int renders0, out int stops0, out int unloads0);
        for (int i = 0; i < 3; i++)
        {
            EngineLoop.RunFrame(0.02f);
        }
        GetCaptureState(out IntPtr texture, out int renders, out int stops, out int unloads);
        // Three frames give three render events on the image's native texture, with no stop or
        // unload.
        Assert.Equal((image.mainTexture.GetNativeTexturePtr(), renders0 + 3, stops0, unloads0), (texture, renders, stops, unloads));

        // The frame after Destroy should stop and unload the plugin once each.
        UnityEngine.Object.Destroy(go);
        EngineLoop.RunFrame(0.02f);
        GetCaptureState(out _, out _, out stops, out unloads);
        Assert.Equal((stops0 + 1, unloads0 + 1), (stops, unloads));
    }

    [Fact]
    public void MicrophonePlaysThroughTheAudioSourceUntilDestroyed()
    {
        EngineLoop.Reset();
        Microphone.SetDevices("Microphone");
        Scene.Build();
        EngineLoop.RunFrame(0.02f);
        AudioSource audio = GameObject.Find("Microphone").GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.loop && Microphone.IsRecording(null));
        // A 44100 Hz clip of 100 seconds holds 4,410,000 samples.
        Assert.Equal((44100, 100 * 44100), (audio.clip.frequency, audio.clip.samples));

        EngineLoop.Reset();
        Assert.False(audio.isPlaying || Microphone.IsRecording(null));
    }

    /// <summary>
    /// Copies the datagram out of native memory so it can be compared by value.
    /// </summary>
    static (IntPtr texture, int initialized, int renders, int pushes, byte[] last) Parser()
    {
        GetParserState(out IntPtr texture, out int initialized, out int renders, out int pushes, out IntPtr last, out int size);
        byte[] data = new byte[size];
        Marshal.Copy(last, data, 0, size);
        return (texture, initialized, renders, pushes, data);
    }
}
