/*
 * Keeps at most one open port in m_curPort, which the three handlers share. The loop registers
 * those handlers first, then hands each queued event to them until the quit event arrives, and
 * sleeps a millisecond whenever the queue is empty. Opening a port first closes any port already
 * held, so a Disconnected status reaches the main loop before the new Connected or OpenFailed one.
 * The port is closed again once the loop ends.
 */
using System;
using System.IO.Ports;
using System.Threading;
using UnityEngine;

/// <summary>
/// Serial link to the video transmitter, written as SerialPortThread: opens and closes the port on
/// request and writes each VideoSendSerialProtoEvent's message as the frame RMRobotGateThread.Encode
/// builds. Port status goes to the main loop as VideoUpdateSerialPortStatusEvent.
/// </summary>
public class VideoSerialPortThread : WorkerThread
{
    SerialPort m_curPort;

    public VideoSerialPortThread(EventLoop loop) : base(loop)
    {
    }

    protected override void WorkerProc()
    {
        Debug.Log("Video Serial Port Start");

        m_loop.AddEvent(EventDef.VideoOpenSerialPort, new Action<VideoOpenSerialPortEvent>(OnOpenPort));
        m_loop.AddEvent(EventDef.VideoCloseSerialPort, new Action<VideoCloseSerialPortEvent>(OnClosePort));
        m_loop.AddEvent(EventDef.VideoSendSerialProto, new Action<VideoSendSerialProtoEvent>(OnSendProto));
        // SendEvent catches and logs what a handler throws.
        while (true)
        {
            BaseEvent ev = m_loop.GetEvent();
            if (ev == null)
            {
                Thread.Sleep(1);
                continue;
            }
            if (ev.id == EventDef.QuitAllThread)
            {
                // Any events still queued behind the quit event are not handled, but the port is
                // still closed below.
                break;
            }
            m_loop.SendEvent(ev);
        }

        ClosePort();
        Debug.Log("VideoPortThread Exit");
    }

    void OnOpenPort(VideoOpenSerialPortEvent ev)
    {
        ClosePort();
        try
        {
            // The port uses 921600 baud, 8 data bits, no parity and one stop bit. The 30 ms
            // timeouts make a stalled write throw instead of blocking this loop.
            m_curPort = new SerialPort(ev.portname, 921600, Parity.None, 8, StopBits.One);
            m_curPort.ReadTimeout = 30;
            m_curPort.WriteTimeout = 30;
            m_curPort.Open();
            ThreadPool.MainLoop.PostEvent(new VideoUpdateSerialPortStatusEvent("Connected : " + ev.portname));
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            // If the constructor or Open threw, the half-made port is disposed and cleared, so
            // later sends see null and skip the write.
            if (m_curPort != null)
            {
                m_curPort.Dispose();
            }
            m_curPort = null;
            ThreadPool.MainLoop.PostEvent(new VideoUpdateSerialPortStatusEvent("OpenFailed: " + ev.portname));
        }
    }

    void OnClosePort(VideoCloseSerialPortEvent ev)
    {
        ClosePort();
    }

    void ClosePort()
    {
        if (m_curPort == null)
        {
            return;
        }
        // The name is read before Dispose so that the Disconnected status can still report it.
        string name = m_curPort.PortName;
        m_curPort.Dispose();
        m_curPort = null;
        ThreadPool.MainLoop.PostEvent(new VideoUpdateSerialPortStatusEvent("Disconnected : " + name));
    }

    void OnSendProto(VideoSendSerialProtoEvent ev)
    {
        if (m_curPort == null)
        {
            // With no open port the message is dropped without any log.
            return;
        }
        SendRefereeRobotProtoEvent frame = new SendRefereeRobotProtoEvent(ev.protoid);
        frame.proto = ev.proto;
        byte[] data = RMRobotGateThread.Encode(frame);
        try
        {
            m_curPort.Write(data, 0, data.Length);
        }
        catch (Exception e)
        {
            // As on the remote-control link, a failed write closes the port.
            Debug.Log(e.Message);
            ClosePort();
        }
    }
}
