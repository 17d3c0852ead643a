/*
 * Serial-port control is split between the main thread and a port worker thread that exchange
 * events through loops. On the main side, SerialPortManager posts open and close events to
 * ThreadPool.PortLoop and tracks connection state from UpdateSerialPortStatusEvent messages
 * arriving on MainLoop. SerialPortThread drains the port loop and owns the SerialPort object. It
 * also polls a native device query about once a second to open or close the port as a device
 * appears or disappears, and builds framed remote-control packets. Every open, close or failure
 * ends in a status text posted to the main loop, whose prefix the manager parses. PortLoop
 * resolves only after ThreadPool.InitSeriralThread has registered the "port" loop.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO.Ports;

public class OpenSerialPortEvent : BaseEvent
{
    public string portname;
    /// <summary>
    /// The protoid fields repeat the ID already handed to BaseEvent.
    /// </summary>
    public readonly int protoid = EventDef.OpenSerialPort;
    public OpenSerialPortEvent() : base(EventDef.OpenSerialPort) { }
}

public class CloseSerialPortEvent : BaseEvent
{
    public readonly int protoid = EventDef.CloseSerialPort;
    public CloseSerialPortEvent() : base(EventDef.CloseSerialPort) { }
}

public class SendSerialProtoEvent : BaseEvent
{
    public byte[] data;
    public readonly int protoid = EventDef.SendSerialProto;
    public SendSerialProtoEvent() : base(EventDef.SendSerialProto) { }
}

public class SendRCInputStatusEvent : BaseEvent
{
    public Input_Device_Status input;
    public readonly int protoid = EventDef.SendRCInputStatus;
    public SendRCInputStatusEvent() : base(EventDef.SendRCInputStatus) { }

    public SendRCInputStatusEvent(Input_Device_Status _input) : base(EventDef.SendRCInputStatus)
    {
        input = _input;
    }
}

public class UpdateSerialPortStatusEvent : BaseEvent
{
    public string msg;
    public readonly int protoid = EventDef.UpdateSerialPortStatus;
    public UpdateSerialPortStatusEvent() : base(EventDef.UpdateSerialPortStatus) { }
    public UpdateSerialPortStatusEvent(string _msg) : base(EventDef.UpdateSerialPortStatus)
    {
        msg = _msg;
    }
}

public class SerialPortManager
{
    bool m_isConnected;
    string m_curPortName;
    static SerialPortManager m_Ins;

    /// <summary>
    /// Registers its status handler on the main loop when Instance is first read, which also builds
    /// the ThreadPool if it does not exist yet.
    /// </summary>
    SerialPortManager()
    {
        Debug.Log("SerialPortManager");

        m_isConnected = false;

        ThreadPool.MainLoop.AddEvent(EventDef.UpdateSerialPortStatus, new Action<UpdateSerialPortStatusEvent>(OnUpdatePortStatus));
    }

    public bool IsConnected { get { return m_isConnected; } }
    public string CurPortName { get { return m_curPortName; } }

    public static SerialPortManager Instance
    {
        get
        {
            if (m_Ins == null)
            {
                m_Ins = new SerialPortManager();
            }
            return m_Ins;
        }
    }

    /// <summary>
    /// Only queues a request; IsConnected changes later, when the worker's status message is
    /// handled on the main loop.
    /// </summary>
    public void OpenPort(string portname)
    {
        OpenSerialPortEvent ev = new OpenSerialPortEvent();
        ev.portname = portname;
        ThreadPool.PortLoop.PostEvent(ev);
    }

    public void ClosePort()
    {
        CloseSerialPortEvent ev = new CloseSerialPortEvent();
        ThreadPool.PortLoop.PostEvent(ev);
    }

    void OnUpdatePortStatus(UpdateSerialPortStatusEvent ev)
    { 
        string msg = ev.msg;
        // The status text is the protocol. "Connected : COM3" skips the 12-character prefix and
        // stores "COM3". "OpenFailed: …" and "Disconnected : …" do not start with "Connected", so
        // they clear the state.
        if(msg.StartsWith("Connected"))
        {
            m_isConnected = true;
            int start = "Connected : ".Length;
            m_curPortName = msg.Substring(start);
            Debug.Log("遥控器串口打开");
        }
        else
        {
            m_isConnected = false;
            m_curPortName = string.Empty;
        }
    }
}

/// <summary>
/// 串口通信
/// </summary>
public class SerialPortThread : WorkerThread
{
    /// <summary>
    /// Native query into the DeviceInfo library; OnCheckDeviceNodes treats -1 as no device and any
    /// other value as a COM port number.
    /// </summary>
    [DllImport("DeviceInfo")]
    public static extern int GetBrirerelSerialPort();

    SerialPort m_curPort;

    byte[] m_cache = new byte[10240];
    int m_len;
    object m_lockCache = new object();
    ushort m_curSeq;

    DateTime m_lastTime = DateTime.Now;
    public SerialPortThread(EventLoop loop) : base(loop)
    {
    }

    /// <summary>
    /// Handlers are registered on this thread's own loop before polling starts. Each pass runs the
    /// one-second device check and then takes at most one event, sleeping 1 ms when the queue is
    /// empty. QuitAllThread closes the port and ends the loop, while every other event goes to
    /// m_loop.SendEvent. Exceptions from any step are swallowed, so the loop keeps running.
    /// </summary>
    protected override void WorkerProc()
    {
        Debug.Log("Serial Port Start");

        m_loop.AddEvent(EventDef.OpenSerialPort, new Action<OpenSerialPortEvent>(OnOpenPort));
        m_loop.AddEvent(EventDef.CloseSerialPort, new Action<CloseSerialPortEvent>(OnClosePort));
        m_loop.AddEvent(EventDef.SendSerialProto, new Action<SendSerialProtoEvent>(OnSendProto));
        m_loop.AddEvent(EventDef.SendRCInputStatus, new Action<SendRCInputStatusEvent>(OnSendInputStatus));
        BaseEvent ev = null;
        while (true)
        {
            try
            {
                //每秒轮询串口设备接口
                OnTimeTick();

                ev = m_loop.GetEvent();
                if (ev == null)
                {
                    Thread.Sleep(1);
                    continue;
                }
                if(ev.id == EventDef.QuitAllThread)
                {
                    OnQuitThread();
                    break;
                }
                m_loop.SendEvent(ev);
            }
            catch
            { }
        }

        Debug.Log("PortThread Exit");
    }

    void OnQuitThread()
    {
        ClosePort();
    }

    void OnTimeTick()
    {
        DateTime now = DateTime.Now;
        // Checked on every loop pass, so a device change is noticed within about a second plus the
        // time spent handling events.
        if((now - m_lastTime).TotalMilliseconds > 1000)
        {
            m_lastTime = now;
            OnCheckDeviceNodes();
        }
    }


    void OnSendProto(SendSerialProtoEvent ev)
    {
        SendProto(ev.data);
    }

    void SendProto(byte[] package)
    {
        try
        {
            // A write to a missing or closed port is dropped without error. A write that throws
            // closes the port, which reports Disconnected to the main loop.
            if (m_curPort != null && m_curPort.IsOpen)
            {
                m_curPort.Write(package, 0, package.Length);
            }
        }
        catch
        {
            ClosePort();
        }
    }

    void OnOpenPort(OpenSerialPortEvent ev)
    {
        OpenPort(ev.portname);
    }

    void OpenPort(string portname)
    {
        // Any port already open is closed first, which posts its own Disconnected status before
        // the new result.
        if (m_curPort != null)
        {
            ClosePort();
        }

        try
        {
            //按需处理的portname
            string realName = portname;
            // Expects a name such as "COM12": the text after the first three characters must parse
            // as an integer, otherwise the catch below reports OpenFailed.
            string numStr = portname.Substring(3);
            int num = int.Parse(numStr);
            if (num >= 10)
            {
                realName = portname;
            }

            m_curPort = new SerialPort(realName);
            // 921600 baud, 8 data bits, no parity and one stop bit, with reads and writes timing
            // out after 30 ms.
            m_curPort.BaudRate = 921600;
            m_curPort.DataBits = 8;
            m_curPort.Parity = Parity.None;
            m_curPort.StopBits = StopBits.One;
            m_curPort.ReadTimeout = 30;
            m_curPort.WriteTimeout = 30;
            Thread.Sleep(100);
            m_curPort.Open();

            // SerialPortManager parses this exact "Connected : " prefix to recover the port name.
            ThreadPool.MainLoop.PostEvent(new UpdateSerialPortStatusEvent("Connected : " + portname));
        }
        catch(Exception ex)
        {

            Debug.Log(ex.Message);
            Debug.Log(ex.StackTrace);

            // A partly set-up port is disposed and the field cleared, so the next device check
            // tries to open it again.
            if (m_curPort != null)
            {
                m_curPort.Close();
                m_curPort.Dispose();
            }
            m_curPort = null;

            ThreadPool.MainLoop.PostEvent(new UpdateSerialPortStatusEvent("OpenFailed: " + portname));
        }
    }

    void OnClosePort(CloseSerialPortEvent ev)
    {
        ClosePort();
    }

    public void ClosePort()
    {
        // Even with no port, a Disconnected status is posted so the main side ends up marked as
        // not connected.
        if (m_curPort == null)
        {
            ThreadPool.MainLoop.PostEvent(new UpdateSerialPortStatusEvent("Disconnected : Exception"));
            return;
        }

        string msg = string.Empty;
        try
        {
            if (m_curPort != null)
            {
                msg = m_curPort.PortName;
            }
            if (m_curPort != null && m_curPort.IsOpen)
            {
                m_curPort.Close();
            }
            m_curPort.Dispose();
        }
        catch
        { }
        // The field is cleared and the status is sent even if Close or Dispose threw.
        m_curPort = null;
        ThreadPool.MainLoop.PostEvent(new UpdateSerialPortStatusEvent("Disconnected : " + msg));
    }

    public void OnCheckDeviceNodes()
    {
        // A return of 5 while no port is open leads to OpenPort("COM5"), and -1 while a port is
        // open closes it. An open port whose device is still present is left alone.
        int port_num = GetBrirerelSerialPort();
        if (m_curPort != null && port_num == -1)
        {
            //设备拔掉了数据线,关闭
            ClosePort();
            return;
        }
        if (m_curPort == null && port_num != -1)
        {
            OpenPort("COM" + port_num);
        }
    }

    /// <summary>
    /// Frame layout: header bytes whose last byte is a CRC8 over the header bytes before it, then
    /// Data_Body_Prefix with cmd_id CONTROL_PC_ROBOT and sequence number 0, then the status struct,
    /// then a CRC16 over everything before it, low byte first.
    /// </summary>
    public void OnSendInputStatus(SendRCInputStatusEvent ev)
    {
        Input_Device_Status status = ev.input;

        int statusSize = Marshal.SizeOf(typeof(Input_Device_Status));
        int dataheaderSize = Marshal.SizeOf(typeof(Data_Body_Prefix));

        // The length field counts only the prefix and status bytes and is cast to byte, so it
        // wraps if their sum exceeds 255.
        byte[] headerbyte = ProtoManager.StructToBytes(
            new CommonHeader_V1() {
                hdr_flag = 0x5A,
                length = (byte)(dataheaderSize+statusSize),
                protocol_version = 1,
            });
        headerbyte[headerbyte.Length - 1] = CRCCheck.GetCRC8(headerbyte, 0, headerbyte.Length - 1);

        // If the header were 5 bytes, the prefix 4 and the status 20, the frame would be 31 bytes,
        // and the CRC16 would cover the first 29 and fill bytes 29 and 30.
        int totalSize = headerbyte.Length + dataheaderSize + statusSize+2;
        byte[] headbytearr = new byte[totalSize];
        Array.Copy(headerbyte, headbytearr, headerbyte.Length);

        byte[] databodyheaderbyte = ProtoManager.StructToBytes(
            new Data_Body_Prefix()
            {
                cmd_id = Proto_Prefix.CONTROL_PC_ROBOT,
                sequence_number = 0,
            });
        Array.Copy(databodyheaderbyte, 0, headbytearr, headerbyte.Length, databodyheaderbyte.Length);

        byte[] protobodybyte  = ProtoManager.StructToBytes(status);
        // The body starts right after the prefix, at the header length plus the prefix length.
        Array.Copy(protobodybyte, 0, headbytearr, databodyheaderbyte.Length + headerbyte.Length, protobodybyte.Length);

        ushort crc = CRCCheck.GetCRC16(headbytearr, 0, headbytearr.Length - 2);
        headbytearr[totalSize - 2] = (byte)(crc & 0x00ff);
        headbytearr[totalSize - 1] = (byte)((crc>>8)&0x00ff);

        SendProto(headbytearr);
    }
}
