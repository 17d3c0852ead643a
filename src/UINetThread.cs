using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The link to the referee server: a TCP client and, on request, a UDP listener on the multicast
/// group. Both carry the frames RMRobotGateThread.Encode builds, the ProtoDef id as protoid; each
/// frame received is posted to the main loop as a RecvProtoEvent of that id.
/// </summary>
public class UINetThread : WorkerThread
{
    TcpClient m_tcp;
    NetworkStream m_stream;
    // Room for the largest frame, so that a frame always fits whole.
    byte[] m_cache = new byte[ProtoManager.GetV3HeaderLen() + ushort.MaxValue + 2];
    int m_cacheLen;
    UdpClient m_udp;

    public UINetThread(EventLoop loop) : base(loop)
    {
    }

    protected override void WorkerProc()
    {
        Debug.Log("UINet Thread Start");
        m_loop.AddEvent(EventDef.StartClientTcpConnect, new Action<StartClientTcpConnectEvent>(OnConnect));
        m_loop.AddEvent(EventDef.ClientConnectIAsyncResult, new Action<ClientConnectIAsyncResultEvent>(OnConnectResult));
        m_loop.AddEvent(EventDef.SendClientTcpProto, new Action<SendClientTcpProtoEvent>(OnSendProto));
        m_loop.AddEvent(EventDef.CloseClientTcp, new Action<CloseClientTcpEvent>(OnClose));
        m_loop.AddEvent(EventDef.StartClientUdpListen, new Action<StartClientUdpListenEvent>(OnStartUdpListen));
        m_loop.AddEvent(EventDef.StopClientUdpListen, new Action<StopClientUdpListenEvent>(OnStopUdpListen));
        while (true)
        {
            try
            {
                BaseEvent ev = m_loop.GetEvent();
                if (ev == null)
                {
                    bool tcp = ReceiveTcp();
                    bool udp = ReceiveUdp();
                    if (!tcp && !udp)
                    {
                        System.Threading.Thread.Sleep(1);
                    }
                }
                else if (ev.id == EventDef.QuitAllThread)
                {
                    break;
                }
                else
                {
                    m_loop.SendEvent(ev);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("UINet Error: " + e.Message);
            }
        }

        CloseTcp();
        OnStopUdpListen(null);
        Debug.Log("UINet Thread Exit");
    }

    /// <summary>
    /// Takes the whole frames off the front of cache's first len bytes and passes each header and
    /// payload to onFrame; bytes that do not begin a frame with a good CRC8 are skipped, frames with
    /// a bad CRC16 dropped. The bytes left, the start of a frame still coming, are moved to the
    /// front; returns their count.
    /// </summary>
    public static int Decode(byte[] cache, int len, Action<ProtoV3Header, byte[]> onFrame)
    {
        int headLen = ProtoManager.GetV3HeaderLen();
        int start = 0;
        while (len - start >= headLen)
        {
            ProtoV3Header header = (ProtoV3Header)ProtoManager.BytesToStruct(cache, start, typeof(ProtoV3Header));
            if (header.flag != 0x5A || CRCCheck.GetCRC8(cache, start, headLen - 1) != header.crc8)
            {
                start++;
                continue;
            }
            int frameLen = headLen + header.datalen + 2;
            if (len - start < frameLen)
            {
                break;
            }
            // A frame whose CRC16 does not match its header and payload is dropped whole.
            if (CRCCheck.GetCRC16(cache, start, frameLen - 2) != BitConverter.ToUInt16(cache, start + frameLen - 2))
            {
                start += frameLen;
                continue;
            }
            byte[] payload = new byte[header.datalen];
            Array.Copy(cache, start + headLen, payload, 0, header.datalen);
            start += frameLen;
            onFrame(header, payload);
        }
        Array.Copy(cache, start, cache, 0, len - start);
        return len - start;
    }

    static void PostFrame(ProtoV3Header header, byte[] payload)
    {
        Type type = ProtoDef.GetType(header.protoid);
        if (type == null)
        {
            Debug.LogError("Referee server sent unknown proto " + header.protoid);
            return;
        }
        RecvProtoEvent ev = new RecvProtoEvent(header.protoid);
        ev.proto = ProtoManager.BytesToStruct(payload, 0, type);
        ev.header = header;
        ThreadPool.MainLoop.PostEvent(ev);
    }

    void OnConnect(StartClientTcpConnectEvent ev)
    {
        CloseTcp();
        Debug.Log(string.Format("Connect Referee Server {0}:{1}", ev.ip, ev.port));
        TcpClient tcp = new TcpClient();
        m_tcp = tcp;
        tcp.BeginConnect(ev.ip, ev.port, ar =>
        {
            ClientConnectIAsyncResultEvent result = new ClientConnectIAsyncResultEvent();
            result.tcp = tcp;
            result.result = ar;
            m_loop.PostEvent(result);
        }, null);
    }

    void OnConnectResult(ClientConnectIAsyncResultEvent ev)
    {
        // A connect given up since then was closed with its client.
        if (ev.tcp != m_tcp)
        {
            return;
        }
        try
        {
            m_tcp.EndConnect(ev.result);
        }
        catch (Exception e)
        {
            Debug.LogError("Connect Referee Server Failed: " + e.Message);
            CloseTcp();
            return;
        }
        m_stream = m_tcp.GetStream();
        m_cacheLen = 0;
        Debug.Log("Referee Server Connected");
        ThreadPool.MainLoop.PostEvent(new ConnectClientTcpSuccssEvent());
    }

    void OnSendProto(SendClientTcpProtoEvent ev)
    {
        if (m_stream == null)
        {
            Debug.LogError("Referee Server Not Connected, Proto " + ev.protoid + " Dropped");
            return;
        }
        SendRefereeRobotProtoEvent frame = new SendRefereeRobotProtoEvent(ev.protoid);
        frame.proto = ev.data;
        byte[] data = RMRobotGateThread.Encode(frame);
        m_stream.Write(data, 0, data.Length);
    }

    void OnClose(CloseClientTcpEvent ev)
    {
        CloseTcp();
        Debug.Log("Referee Server Link Closed");
    }

    bool ReceiveTcp()
    {
        if (m_stream == null || !m_tcp.Client.Poll(0, SelectMode.SelectRead))
        {
            return false;
        }
        int n = 0;
        try
        {
            n = m_stream.Read(m_cache, m_cacheLen, m_cache.Length - m_cacheLen);
        }
        catch (IOException)
        {
        }
        // Readable with nothing to read, or an error: the server has gone.
        if (n == 0)
        {
            Debug.LogError("Referee Server Link Lost");
            CloseTcp();
            return false;
        }
        m_cacheLen = Decode(m_cache, m_cacheLen + n, PostFrame);
        return true;
    }

    void CloseTcp()
    {
        if (m_tcp != null)
        {
            m_tcp.Close();
            m_tcp = null;
        }
        m_stream = null;
        m_cacheLen = 0;
    }

    void OnStartUdpListen(StartClientUdpListenEvent ev)
    {
        OnStopUdpListen(null);
        m_udp = new UdpClient();
        m_udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        m_udp.Client.Bind(new IPEndPoint(IPAddress.Any, ProtoDefConst.MULTICAST_GROUP_PORT));
        Debug.Log("Client Udp Listen");
        m_udp.JoinMulticastGroup(IPAddress.Parse(ProtoDefConst.MULTICAST_GROUP_ADDRESS), IPAddress.Parse(ConfigManager.Instance.UdpListenInterface));
    }

    void OnStopUdpListen(StopClientUdpListenEvent ev)
    {
        if (m_udp != null)
        {
            m_udp.Close();
            m_udp = null;
            Debug.Log("Client Udp Closed");
        }
    }

    bool ReceiveUdp()
    {
        if (m_udp == null || m_udp.Available == 0)
        {
            return false;
        }
        IPEndPoint from = null;
        byte[] data = m_udp.Receive(ref from);
        Decode(data, data.Length, PostFrame);
        return true;
    }
}
