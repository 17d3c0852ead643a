/*
 * Serves a TCP link to a student PC. TcpListenerImp accepts connections on its own background
 * thread and posts each one to the StudentPC loop, where the worker adopts it unless it already
 * holds a connected one. While connected, the worker sends a heartbeat frame every 500 ms and
 * reads the stream into a cache. It cuts out frames that start with 0xA5 and carry a FrameHeader
 * and a CommunicationByteData payload, posting each to the main loop as a RecvProtoEvent.
 * Connection state is written to ClientDataManager's studentLoginStatus.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class CommunicationCompiler
{
    public CommunicationCompiler()
    {

    }

    /// <summary>
    /// Builds a frame: a FrameHeader with start byte 0xA5, sequence 0, the payload length and a
    /// CRC8 in its last byte, followed by the payload with no trailing checksum; a null payload
    /// gives a header-only frame.
    /// </summary>
    public static byte[] Encoder_A5(object proto)
    {
        byte[] head = null;
        byte[] protoData = ProtoManager.StructToBytes(proto);

        int headLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FrameHeader));

        FrameHeader header = new FrameHeader();

        header.sof = 0xA5;
        header.seq = 0;

        if (protoData == null)
        {
            header.datalen = 0x00;
        }
        else
        {
            header.datalen = (UInt16)protoData.Length;
        }


        head = ProtoManager.StructToBytes(header);

        // The CRC is taken over the header before its last byte, which then holds it.
        byte crc8 = CRCCheck.GetCRC8(head, 0, head.Length - 1);
        head[head.Length - 1] = crc8;

        byte[] data = new byte[headLen + header.datalen];

        Array.Copy(head, data, head.Length);

        if (protoData != null)
        {
            Array.Copy(protoData, 0, data, headLen, protoData.Length);
        }

        return data;
    }
}

public class StudentPCThread : WorkerThread
{
    ClientDataManager m_data;

    TcpListenerImp m_listenerImp;

    TcpClient m_tcp;
    byte[] m_cache;
    int m_cacheLen;

    INotifier notifier;

    public StudentPCThread(EventLoop loop) : base(loop)
    {

    }

    protected override void WorkerProc()
    {
        notifier = new Notifier(ThreadPool.StudentPCLoop);
        // Handlers are registered through notifier, which is bound to the same StudentPC loop the
        // events are read from.
        EventLoop loop = ThreadPool.StudentPCLoop;
        // Constructing TcpListenerImp starts its accept thread at once.
        m_listenerImp = new TcpListenerImp();
        m_data = ClientDataManager.Instance;

        //thread event
        notifier.AddEvent(CommandID.StudentPcTcpConnectionEvent, OnConnectTCP);
        notifier.AddEvent(CommandID.SendStudentPcProtoEvent, OnSendStudentPcProto);

        Debug.Log("StudentPCThread Start");

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Restart();

        while (true)
        {
            BaseEvent ev = loop.GetEvent();
            if (ev == null)
            {
                try
                {
                    // The timer is checked only on idle passes, so heartbeats are at least 500 ms
                    // apart, and further apart while events keep the loop busy.
                    if (sw.ElapsedMilliseconds >= 500)
                    {
                        SendHeartBeat();
                        sw.Restart();
                    }
                    if (!OnReceiveStudentPCTCPProto())
                    {
                        Thread.Sleep(10);
                    }
                }
                catch(Exception e)
                {
                    // Any send or receive exception here drops the connection and marks the
                    // student as not connected; the listener can then deliver a new one.
                    CloseTcpByError();
                    Debug.LogError("Student TCP Error");
                    Debug.LogError(e.Message);
                }
            }
            else if (ev.id == CommandID.ExitThreadEvent)
            {
                break;
            }
            else
            {
                loop.SendEvent(ev);
            }
        }

        OnDestroy();
        Debug.Log("Exit StudentPCThread");
    }
    void SendHeartBeat()
    {
        if(m_tcp == null)
        {
            return;
        }

        if (!m_tcp.Connected)
        {
            return;
        }

        // Heartbeat payload: cmd 400 with 128 zero bytes.
        byte[] data = CommunicationCompiler.Encoder_A5(new CommunicationByteData() { cmd = 400, data = new byte[128] });

        SendStudentPcData(data);
    }

    void SendStudentPcData(byte[] data)
    {
        if (m_tcp == null)
        {
            Debug.LogError("TCP Is Null Can't Send Data");
            return;
        }

        if (!m_tcp.Connected)
        {
            Debug.LogError("TCP Is No Connect Can't Send Data");
            return;
        }

        NetworkStream stream = m_tcp.GetStream();
        stream.Write(data, 0, data.Length);
    }

    void OnSendStudentPcProto(SendStudentPcProtoEvent ev)
    {
        SendStudentPcData(ev.data);
    }

    /////event/////
    void OnConnectTCP(StudentPcTcpConnectionEvent ev)
    {
        TcpClient tcp = ev.tcp;

        //exist a old tcp
        if (m_tcp != null && m_tcp.Connected)
        {
            Debug.LogWarning("已存在一个学生PC TCP实例");
            tcp.Close();
            return;
        }

        m_tcp?.Close();
        m_tcp = tcp;
        m_cacheLen = 0;
        m_cache = new byte[10240];
        m_data.studentLoginStatus = StudentLoginStatus.Connected;
    }


    bool OnReceiveStudentPCTCPProto()
    {
        if (m_tcp == null || !m_tcp.Connected || !m_tcp.Client.Connected)
        {
            return false;
        }

        NetworkStream stream = m_tcp.GetStream();
        if (!stream.DataAvailable)
        {
            return false;
        }

        // Reads only into the free space after the cached bytes, so a frame split across reads is
        // completed in place.
        int data_len = stream.Read(m_cache, m_cacheLen, m_cache.Length - m_cacheLen);
        m_cacheLen += data_len;

        SearchPackage();

        return true;
    }

    void SearchPackage()
    {
        int frameHeaderLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FrameHeader));
        while (true)
        {
            if (m_cacheLen < 0)
            {
                throw new Exception("SearchPackage m_index < 0");
            }
            // no package

            if (m_cacheLen == 0)
            {
                return;
            }

            if (m_cacheLen < frameHeaderLen)
            {
                return;
            }

            // No CRC is checked on receive; a frame is recognised by its 0xA5 start and its length
            // alone.
            if (m_cache[0] != 0xA5)
            {
                RelocateTcpHeader();
                continue;
            }

            FrameHeader header = (FrameHeader)ProtoManager.BytesToStruct(m_cache, 0, typeof(FrameHeader));

            // A length that could never fit in the cache cannot start a real frame, so the scan
            // moves on to the next 0xA5.
            if (frameHeaderLen + header.datalen > m_cache.Length)
            {
                RelocateTcpHeader();
                continue;
            }

            // A frame is the header plus datalen bytes; with datalen 20 the header size plus 20
            // bytes must be cached before it is decoded.
            if (m_cacheLen < frameHeaderLen + header.datalen)
            {
                return;
            }

            // The payload is always decoded as CommunicationByteData and posted under
            // StudentPCToClient.
            CommunicationByteData proto = (CommunicationByteData)ProtoManager.BytesToStruct(m_cache, frameHeaderLen, typeof(CommunicationByteData));

            RecvProtoEvent ev = new RecvProtoEvent(ProtoDef.StudentPCToClient);
            ev.proto = proto;
            ev.header = header;
            ThreadPool.MainLoop.PostEvent(ev);

            if (m_cacheLen == frameHeaderLen + header.datalen)
            {
                m_cacheLen = 0;
            }
            else
            {
                Array.Copy(m_cache, frameHeaderLen + header.datalen, m_cache, 0, m_cacheLen - frameHeaderLen - header.datalen);
                m_cacheLen = m_cacheLen - frameHeaderLen - header.datalen;
            }
        }
    }

    void RelocateTcpHeader()
    {
        // Starts at 1 because byte 0 is the rejected start; if no later 0xA5 exists, i equals
        // m_cacheLen and the cache is emptied.
        int i = 1;
        for (; i < m_cacheLen; ++i)
        {
            if (m_cache[i] == 0xA5)
            {
                break;
            }
        }

        Array.Copy(m_cache, i, m_cache, 0, m_cacheLen - i);
        m_cacheLen = m_cacheLen - i;
    }

    void CloseTcpByError()
    {
        if (m_tcp != null)
        {
            m_tcp.Close();
        }
        m_cacheLen = 0;
        m_tcp = null;
        // The cache is dropped as well, and OnConnectTCP allocates a new one for the next
        // connection.
        m_cache = null;
        m_data.studentLoginStatus = StudentLoginStatus.NonConnected;
    }

    void OnDestroy()
    {
        if (notifier != null)
        {
            notifier.Clear();
        }
        try
        {
            if (m_tcp != null)
            {
                m_tcp.Close();
                m_tcp.Dispose();
            }
            m_tcp = null;
        }
        catch
        {

        }

        if(m_listenerImp != null)
        {
            m_listenerImp.Stop();
        }
        m_listenerImp = null;
    }
}

public class TcpListenerImp
{
    Thread m_thread;
    TcpListener m_listener;
    IPAddress ip;
    bool m_running = true;
    int port = 62715;

    public TcpListenerImp()
    {
        m_thread = new Thread(ThreadProc);
        m_thread.IsBackground = true;
        m_thread.Start();
    }

    /// <summary>
    /// Only signals the accept loop, which notices within about 20 ms and stops the listener; the
    /// thread is not joined.
    /// </summary>
    public void Stop()
    {
        m_running = false;
        m_thread = null;
    }

    void ThreadProc()
    {
        try
        {
            // Binds to a single local IPv4 address, not to all interfaces.
            ip = IPAddress.Parse(GetLocalIPAddress());
            m_listener = new TcpListener(ip, port);
            m_listener.Start();

            Debug.Log("ListenThread Start");

            while (m_running)
            {
                // Pending is polled so that the loop can still check m_running; AcceptTcpClient
                // alone would block.
                if (m_listener.Pending())
                {
                    TcpClient tcp = m_listener.AcceptTcpClient();
                    StudentPcTcpConnectionEvent ev = new StudentPcTcpConnectionEvent();
                    ev.tcp = tcp;
                    ThreadPool.StudentPCLoop.PostEvent(ev);
                }
                else
                {
                    Thread.Sleep(20);
                }
            }

            m_listener.Stop();
            m_listener = null;

            Debug.Log("ListenThread Exit");
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
            // A failure to bind or accept ends the thread and marks the status Error.
            ClientDataManager.Instance.studentLoginStatus = StudentLoginStatus.Error;
        }
    }

    /// <summary>
    /// Returns the last IPv4 address in the host's list; with none, the string stays empty and
    /// IPAddress.Parse in ThreadProc throws, which sets the Error status.
    /// </summary>
    static string GetLocalIPAddress()
    {
        string IpAddress = string.Empty;
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                IpAddress = ip.ToString();
            }
        }
        return IpAddress;
    }
}
